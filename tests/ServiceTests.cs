/*
 * Clicks the store, ad and privacy buttons and checks the log lines each service writes, then
 * repeats in the cheat build, where no service is asked. The reset test starts from saved
 * progress, clicks Reset and checks that the scene reloaded and the saves were wiped.
 */
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void NoAdsPurchaseIsRefusedAndRestoreAndPrivacyReachTheServices()
    {
        Program game = Game.Start(Game.AllOff);
        // The clicks print nothing themselves; their effects are read from the log.
        Assert.Equal("", game.Execute("click NoAds"));
        Assert.Equal("", game.Execute("click Restore"));
        Assert.Equal("", game.Execute("click GDPR"));
        string log = Game.Log.ToString();
        Assert.Contains("[ads] banner shown", log);
        // \S+ accepts any product id.
        Assert.Matches(@"\[store\] purchase of \S+: not paid", log);
        Assert.Contains("[store] restore purchases: nothing to restore", log);
        Assert.Contains("[ads] privacy settings shown", log);
        Assert.False(GameManager.NoAdVersion);

        // The no-ad build (the cheat build counts as one) asks the services nothing.
        game = Game.Start(Game.AllOff, cmVersion: true);
        game.Execute("click NoAds");
        game.Execute("click GDPR");
        Assert.DoesNotContain("[store]", Game.Log.ToString());
        Assert.DoesNotContain("[ads] privacy", Game.Log.ToString());
    }

    [Fact]
    public void ResetDataWipesTheSavesAndReloadsTheScene()
    {
        Program game = Game.Start(Game.AllOn + ";moneyLong=\"500\";lineLengthOwned=2;Loot_Flag=1");
        GameManager before = GameManager.Instance;
        DontDestroyOnLoad kept = Object.FindObjectOfType<DontDestroyOnLoad>();
        // lineLengthOwned=2 shows length 40; after the reset it falls to 30 and money to 0.
        Assert.Contains("money=500 length=40", game.Execute("show"));
        game.Execute("click Reset");
        game.Execute("wait 0.1");
        Assert.Contains("state=None money=0 length=30", game.Execute("show"));
        // Unity's == reports the destroyed old manager as null.
        Assert.True(before == null);
        Assert.NotNull(GameManager.Instance);
        // The DontDestroyOnLoad object survives the reload, so its implicit bool stays true.
        Assert.True(kept);
        Assert.False(PlayerPrefs.HasKey("Loot_Flag"));
        Assert.False(PlayerPrefs.HasKey("moneyLong"));
        // The A/B test draw survives the wipe.
        Assert.True(PlayerPrefs.HasKey("ABTest_Loot"));
        Assert.DoesNotContain("moneyLong", System.IO.File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));
        Assert.Empty(Host.Exceptions);
    }
}
