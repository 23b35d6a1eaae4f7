/*
 * Plays whole rounds: a fish is parked in the hook's path, a tap throws, and twenty seconds of
 * waiting reach the recap, which is then collected plainly or doubled. Reward reads the amount
 * from the recap text, so each assertion uses what that round actually paid, together with the ad
 * messages in the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    private static int Reward(Program game)
    {
        // First throws if the recap line is missing, and int.Parse reads the digits after "+$".
        string line = game.Execute("show").Split('\n').First(l => l.StartsWith("RewardMoney: +$"));
        return int.Parse(line.Substring("RewardMoney: +$".Length));
    }

    [Fact]
    public void RoundTalliesTheCatchAndCollectCreditsAndSavesIt()
    {
        // Starting with 7 keeps the credited total distinct from the reward alone.
        Program game = Game.Start(Game.AllOff + ";moneyLong=\"7\"");
        int fishBefore = Object.FindObjectsOfType<Fish>().Length;
        Game.FishInTheWay(-20f);
        game.Execute("tap");
        game.Execute("wait 20");
        Assert.Contains("state=Recap", game.Execute("show"));
        int reward = Reward(game);
        Assert.True(reward > 0);
        Assert.Contains("RatingText: Nice Fishing!", game.Execute("show"));

        Assert.Equal("", game.Execute("click Collect"));
        game.Execute("wait 3");
        Assert.Contains("state=None money=" + (7 + reward), game.Execute("show"));
        Assert.Contains("MoneyText: $" + (7 + reward), game.Execute("show"));
        // Money is saved as a decimal string under moneyLong.
        Assert.Equal((7 + reward).ToString(), PlayerPrefs.GetString("moneyLong"));
        Assert.Contains("[ads] interstitial shown", Game.Log.ToString());
        // Only the first three groups are spawned again after a catch; deeper ones come as the
        // hook goes down.
        Assert.InRange(Object.FindObjectsOfType<Fish>().Length, 1, fishBefore - 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DoubleCollectWatchesARewardedVideoAndPaysTwice()
    {
        // The start money is 0, so the final money is exactly twice the reward.
        Program game = Game.Start(Game.AllOff);
        Game.FishInTheWay(-20f);
        game.Execute("tap");
        game.Execute("wait 20");
        int reward = Reward(game);
        game.Execute("click CollectDouble");
        game.Execute("wait 4");
        Assert.Contains("state=None money=" + 2 * reward, game.Execute("show"));
        Assert.Contains("RewardMoney: +$" + 2 * reward, game.Execute("show"));
        Assert.Contains("[ads] rewarded video watched to the end", Game.Log.ToString());
        // The doubled collect plays a rewarded video and shows no interstitial.
        Assert.DoesNotContain("[ads] interstitial", Game.Log.ToString());
    }
}
