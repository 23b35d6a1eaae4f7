using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
    private static int Count(string name)
    {
        return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    }

    [Fact]
    public void SeaBackdropBuildsTilesAndFollowsTheCameraDownWithBubbles()
    {
        Program game = Game.Start(Game.AllOff);
        SeaBackgroundController sea = Object.FindObjectOfType<SeaBackgroundController>();
        SpriteRenderer seaSprite = sea.GetComponent<SpriteRenderer>();
        // The two given tiles, at -40 and -80, already reach below the floor (-70).
        Assert.Equal(2, Count("SeaTile(Clone)"));
        Assert.InRange(Count("Decor(Clone)"), 1, 2);
        Assert.Null(sea.transform.parent);
        Assert.Equal(sea.colorArray[0].CurrentColor, seaSprite.color);

        game.Execute("tap");
        game.Execute("wait 2.5");
        Assert.Equal(Camera.main.transform, sea.transform.parent);
        Assert.NotEqual(sea.colorArray[0].CurrentColor, seaSprite.color);
        game.Execute("wait 3");
        Assert.True(Count("Bubbles(Clone)") > 0);
        game.Execute("wait 10");
        Assert.Null(sea.transform.parent);
        Assert.Equal(new Vector3(0f, -5f, 10f), sea.transform.position);
    }

    [Fact]
    public void FishingLineRunsFromTheHookToTheSurfaceOnlyUnderWater()
    {
        Program game = Game.Start(Game.AllOff);
        LineRenderer line = Object.FindObjectOfType<LineRenderer>();
        Assert.False(line.enabled);
        game.Execute("tap");
        game.Execute("wait 2");
        Assert.True(line.enabled);
        Assert.Equal(10, line.positionCount);
        Assert.Equal(Game.Player.transform.position.y, line.GetPosition(0).y, 3);
        float top = Mathf.Min(0f, Dalmevan.mUtility.GetCameraBounds().max.y);
        Assert.Equal(top, line.GetPosition(9).y, 3);
    }

    [Fact]
    public void FishSwimTurnSleepOffCameraAndHookedOnesAreFlungAndRemoved()
    {
        Program game = Game.Start(Game.AllOff);
        Fish[] fish = Object.FindObjectsOfType<Fish>();
        Fish deep = fish.First(f => f.transform.position.y < -40f);
        Fish near = fish.OrderByDescending(f => f.transform.position.y).First();
        float x = near.transform.position.x;
        game.Execute("wait 1");
        Assert.True(deep.GetComponent<Rigidbody2D>().IsSleeping());
        Assert.NotEqual(x, near.transform.position.x);

        Fish hooked = Game.FishInTheWay(-20f);
        game.Execute("tap");
        game.Execute("wait 20");
        Assert.True(hooked.Hooked);
        game.Execute("click Collect");
        Assert.NotEqual(Vector3.zero, hooked.transform.position);
        game.Execute("wait 15");
        Assert.True(hooked == null);
        // Turned at the screen's edges, or wrapped round them.
        Assert.All(Object.FindObjectsOfType<Fish>(), f => Assert.InRange(f.transform.position.x, -5.1f, 5.1f));
    }

    [Fact]
    public void CheatMenuRowsEditDataAndSeaColoursWithoutSaving()
    {
        Program game = Game.Start(Game.AllOff + ";moneyLong=\"5\"", cmVersion: true);
        CMCheats cheats = Object.FindObjectOfType<CMCheats>();
        Assert.Contains("money=100000 length=55 strength=8", game.Execute("show"));
        var rows = Game.Get<System.Collections.Generic.List<CMDataModifier>>(cheats, "datas");
        Assert.Equal(new[] { "Money", "Length", "Strength", "Offline" }, rows.Select(r => r.ParamName.text));
        Assert.Equal(new[] { "100000", "5", "5", "2" }, rows.Select(r => r.ValueField.text));
        rows[0].SetValue("42");
        rows[1].SetValue("x");
        Assert.Contains("money=42 length=55", game.Execute("show"));
        cheats.ResetData();
        Assert.Contains("money=100000", game.Execute("show"));
        Assert.Equal("5", PlayerPrefs.GetString("moneyLong"));

        Assert.Equal(3, Game.Get<System.Collections.Generic.List<CMSpriteController>>(cheats, "sprites").Count);
        CMColor seaRow = Game.Get<System.Collections.Generic.List<CMColor>>(cheats, "seaColors")[1];
        seaRow.UpdateColor("#00FF00");
        game.Execute("wait 0.1");
        Assert.Equal(Color.green, cheats.SeaObject.colorArray[1].CurrentColor);
        cheats.ResetColors();
        game.Execute("wait 0.1");
        Assert.NotEqual(Color.green, cheats.SeaObject.colorArray[1].CurrentColor);
        cheats.Open();
        Assert.Contains("---Data---", game.Execute("show"));
    }
}
