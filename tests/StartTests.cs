using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsProgressSpawnsFishShowsPricesAndDrawsCohorts()
    {
        Program game = Game.Start(Game.AllOn + ";moneyLong=\"120\";lineLengthOwned=2");
        string shown = game.Execute("show");
        Assert.Contains("state=None money=120 length=40 strength=3 bait=0 idle=1", shown);
        Assert.Contains("MoneyText: $120", shown);
        foreach (string price in new[] { "$22", "$20", "$50", "$100" })
        {
            Assert.Contains("<size=110%>" + price + "\n", shown.Replace("\\n", "\n"));
        }
        // Six groups of ten, plus the rare fish drawn for them.
        Assert.True(Object.FindObjectsOfType<Fish>().Length >= 60);
        Assert.Contains(Object.FindObjectsOfType<Fish>(), f => f.Rarity == 1);
        Assert.Contains("[ads] banner shown", Game.Log.ToString());

        // A new player is drawn into each A/B test once, and the draw is kept.
        Game.Start();
        string saves = File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS"));
        foreach (string test in new[] { "Perfect", "Daytime", "Loot" })
        {
            Assert.Single(saves.Split('\n'), line => line == "ABTest_" + test + "=0" || line == "ABTest_" + test + "=1");
        }
        Assert.Equal(PlayerPrefs.GetInt("ABTest_Loot") == 1, GameManager.Instance.UseChests);
        Assert.Empty(Host.Exceptions);
    }
}
