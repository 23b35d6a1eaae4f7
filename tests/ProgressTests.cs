/*
 * Checks money and upgrade progress as the player meets it: buying upgrades with the buttons,
 * refusal of ones that cost too much, saving money to the PlayerPrefs file and reading it on
 * restart, and the offline-earnings popup at start and on resume. Money is given as the quoted
 * string moneyLong, or as the older int key money. The "state=... money=... length=..." line from
 * "show" is compared with the expected totals.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void UpgradesBuyOnlyWhatIsAffordableAndStopAtTheFloor()
    {
        // At level 0 the prices are 10, 20 and 50, so 100 buys all three and leaves 20. Length
        // becomes 35 and strength 4.
        Program game = Game.Start(Game.AllOff + ";moneyLong=\"100\"");
        Assert.Equal("", game.Execute("click LineLength"));
        Assert.Equal("", game.Execute("click LineStrength"));
        Assert.Equal("", game.Execute("click Bait"));
        game.Execute("wait 2");
        string shown = game.Execute("show");
        Assert.Contains("money=20 length=35 strength=4 bait=1", shown);
        // The length label now shows 35m and the next price, $15, which is the level 1 price.
        Assert.Contains("35m</cspace></size>\\n<color=white><cspace=-0.25em>-------------------</cspace></b></color></line-height><line-height=110%>\\n<color=white><font=Chunkfive Ex SDF><cspace=0.1em><size=110%>$15", shown);
        // Too dear: refused, the button and its label drop to 70% alpha.
        Assert.Equal("Idle is not clickable\n", game.Execute("click Idle"));
        Button idle = Game.Find<Button>("Idle");
        // The idle price of 100 is more than the 20 left.
        Assert.Equal(0.7f, idle.image.color.a, 3);
        Assert.Contains("money=20", game.Execute("show"));

        // At lineLengthOwned 8 the length is 30 + 5·8 = 70 m and the button shows MAX. Buying idle
        // once raises its value to ceil(1.3) = 2.
        game = Game.Start(Game.AllOff + ";moneyLong=\"100000\";lineLengthOwned=8");
        Assert.Contains("<size=110%><cspace=-0.1em>70m</cspace>", game.Execute("show"));
        Assert.Contains(">MAX", game.Execute("show"));
        Assert.Equal("LineLength is not clickable\n", game.Execute("click LineLength"));
        Assert.Equal("", game.Execute("click Idle"));
        Assert.Contains("idle=2", game.Execute("show"));
    }

    [Fact]
    public void ProgressIsKeptBetweenStartsAndTheOldIntMoneyKeyIsRead()
    {
        // The old int key money=500 is read. Strength level 1 costs 32, so 468 remains, and quit
        // writes it back as moneyLong.
        Program game = Game.Start(Game.AllOff + ";money=500;lineStrengthOwned=1;idleOwned=2");
        Assert.Contains("money=500 length=30 strength=4", game.Execute("show"));
        game.Execute("click LineStrength");
        game.Execute("quit");
        Assert.Contains("moneyLong=\"468\"", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));

        game = Game.Restart();
        Assert.Contains("state=None money=468 length=30 strength=5 bait=0 idle=2", game.Execute("show"));
        Assert.Contains("MoneyText: $468", game.Execute("show"));
    }

    [Fact]
    public void OfflineEarningsPopupPaysTheCappedAmountNormallyOrDoubled()
    {
        // Game.Ago returns JSON, so its quotes are escaped to sit inside the quoted save value.
        // Twenty minutes at 1 a minute shows +$20, and doubling pays 40.
        Program game = Game.Start(Game.AllOff + ";lastConnection=\"" + Game.Ago(20).Replace("\"", "\\\"") + "\"");
        Assert.Contains("OfflineEarningsText: +$20", game.Execute("show"));
        Assert.Equal("", game.Execute("click OfflineDouble"));
        game.Execute("wait 2");
        Assert.Contains("money=40", game.Execute("show"));
        Assert.DoesNotContain("OfflineEarningsText", game.Execute("show"));

        // A later resume after five minutes away shows it again; a plain collect pays once.
        PlayerPrefs.SetString("lastConnection", Game.Ago(600));
        // Six hundred minutes would be 600 but is capped at 180, the next idle price, which is
        // dearer than length and strength two levels ahead (22 and 51). The plain collect gives 40
        // + 180 = 220.
        game.Execute("pause");
        game.Execute("resume");
        Assert.Contains("OfflineEarningsText: +$180", game.Execute("show"));
        game.Execute("click OfflineCollect");
        game.Execute("wait 2");
        Assert.Contains("money=220", game.Execute("show"));

        // Under five minutes nothing is shown.
        game.Execute("resume");
        // The resume comes right after the previous one, so less than five minutes have passed.
        Assert.DoesNotContain("OfflineEarningsText", game.Execute("show"));
    }
}
