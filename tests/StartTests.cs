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

        // The area sets how far down rare fish are spawned: at a distance of 0 each group's rare
        // fish swims in its own band.
        FishingArea area = null;
        Game.Start(Game.AllOff, change: () =>
        {
            area = Object.FindObjectOfType<GameManager>().Areas[0];
            area.RareFishDistance = new Vector2Int(0, 0);
            area.RareFishSpawnRate = 1f;
        });
        Fish[] rare = Object.FindObjectsOfType<Fish>().Where(f => f.Rarity == 1).ToArray();
        Assert.Equal(area.FishGroupArray.Length, rare.Length);
        Assert.All(rare, f =>
        {
            FishGroup group = area.FishGroupArray.Single(g => g.reward == f.Reward);
            Assert.InRange(f.transform.position.y, group.maxDepth, group.minDepth);
        });
    }
}
