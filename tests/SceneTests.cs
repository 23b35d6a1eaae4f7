/*
 * Drives a running scene through Program's text commands ("tap", "wait N", "click", "type",
 * "toggle", "show") and then inspects Unity objects directly. Each test starts a game with
 * Game.Start, advances it with Execute, and checks clone counts found by name through Count,
 * component state and the shared log. The cheat-menu test instead feeds a whole script to standard
 * input and runs Program.Main with "--cm". It then splits the log on "state=" so that each "show"
 * can be checked on its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Matches names exactly, so spawned prefabs are counted through their "(Clone)" suffix;
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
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
        // A range rather than an exact count, so either one or two decor clones pass.
        Assert.InRange(Count("Decor(Clone)"), 1, 2);
        Assert.Null(sea.transform.parent);
        Assert.Equal(sea.colorArray[0].CurrentColor, seaSprite.color);

        game.Execute("tap");
        game.Execute("wait 2.5");
        // After the tap and 2.5 seconds the sea is parented to the main camera and its colour has
        // moved off the first entry.
        Assert.Equal(Camera.main.transform, sea.transform.parent);
        Assert.NotEqual(sea.colorArray[0].CurrentColor, seaSprite.color);
        game.Execute("wait 3");
        Assert.True(Count("Bubbles(Clone)") > 0);
        game.Execute("wait 10");
        // By 15.5 seconds after the tap the sea is unparented again and put back at (0, -5, 10).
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
        // Compared to three decimals; the last of the ten points sits at the lower of the surface
        // (0) and the camera's top, e.g. a top of -12 gives -12 and a top of 3 gives 0.
        Assert.Equal(Game.Player.transform.position.y, line.GetPosition(0).y, 3);
        float top = Mathf.Min(0f, Dalmevan.mUtility.GetCameraBounds().max.y);
        Assert.Equal(top, line.GetPosition(9).y, 3);
    }

    [Fact]
    public void FishSwimTurnSleepOffCameraAndHookedOnesAreFlungAndRemoved()
    {
        Program game = Game.Start(Game.AllOff);
        Fish[] fish = Object.FindObjectsOfType<Fish>();
        // The fish below -40 is expected to be asleep after one second, while the highest fish has
        // moved sideways.
        Fish deep = fish.First(f => f.transform.position.y < -40f);
        Fish near = fish.OrderByDescending(f => f.transform.position.y).First();
        float x = near.transform.position.x;
        game.Execute("wait 1");
        Assert.True(deep.GetComponent<Rigidbody2D>().IsSleeping());
        Assert.NotEqual(x, near.transform.position.x);

        // A fish made from a prefab without an Animator is hooked and jointed all the same.
        Fish hooked = Game.FishInTheWay(-20f);
        // Clears the anim field so the fish behaves as one without an Animator.
        Game.Set(hooked, "anim", null);
        HingeJoint2D joint = hooked.GetComponent<HingeJoint2D>();
        game.Execute("tap");
        game.Execute("wait 20");
        Assert.True(hooked.Hooked);
        Assert.Same(Game.Player.GetComponent<Rigidbody2D>(), joint.connectedBody);
        game.Execute("click Collect");
        Assert.NotEqual(Vector3.zero, hooked.transform.position);
        game.Execute("wait 15");
        // Unity's overloaded == is true for a destroyed object, which a plain null check would
        // miss.
        Assert.True(hooked == null);
        // Turned at the screen's edges, or wrapped round them.
        Assert.All(Object.FindObjectsOfType<Fish>(), f => Assert.InRange(f.transform.position.x, -5.1f, 5.1f));
    }

    [Fact]
    public void CheatBuildMenuRowsEditDataSpritesAndSeaColoursWithoutSaving()
    {
        Game.Start(Game.AllOff + ";moneyLong=\"5\"");
        // Clears the singleton left by Game.Start before Program.Main runs.
        DataManager.Instance = null;
        System.Console.SetIn(new System.IO.StringReader(string.Join("\n", "type Money 1", "click CM",
            "type Money 500", "type Length x", "type Sea color 1 #00FF00", "type Sky nope", "toggle Sea Silhouette",
            "wait 0.1", "show", "click CMResetColors", "click CMResetData", "type Sea color 2 #FF0000", "wait 0.1", "show")));
        Program.Main(new[] { "--cm" });
        // output[0] holds the log before the first show's state, output[1] the first show's part
        // and output[2] the second's.
        string[] output = Game.Log.ToString().Split("state=");

        // The menu's rows are there once it is open; a data row takes only whole numbers.
        Assert.Contains("Money has no input field\n", output[0]);
        // Money accepts 500, while "x" for Length is rejected and length stays 55.
        Assert.Contains("None money=500 length=55", output[1]);
        Assert.Contains("ParamName: Length\nValue: x\n", output[1]);
        // Splitting on the label gives one more piece than matches, so this asserts three sprite
        // rows.
        Assert.Equal(3, output[1].Split("SpriteName: ").Length - 1);
        Assert.Contains("ColorName: Sea color 1\nColorValue: #00FF00FF\n", output[1]);
        Assert.Contains("SpriteName: Sky\nEnabled: True\nSilhouette: False\nSpriteColor: #FFFFFFFF\n", output[1]);
        Assert.Contains("SpriteName: Sea\nEnabled: True\nSilhouette: True\n", output[1]);
        // The resets bring back the cheat values and the colours, and the silhouette toggle's
        // reset puts the default material back; the menu's edits are never saved.
        Assert.Contains("None money=100000 length=55", output[2]);
        SeaBackgroundController sea = Object.FindObjectOfType<SeaBackgroundController>();
        // Colour 1 was undone by the reset; colour 2 was set afterwards and stays red.
        Assert.NotEqual(Color.green, sea.colorArray[1].CurrentColor);
        Assert.Equal(Color.red, sea.colorArray[2].CurrentColor);
        Assert.Equal("Sprites/Default", sea.GetComponent<SpriteRenderer>().material.name);
        // Both PlayerPrefs and the saves file still hold the starting "5".
        Assert.Equal("5", PlayerPrefs.GetString("moneyLong"));
        Assert.Contains("moneyLong=\"5\"", System.IO.File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));

        // With no controlled sprites no row is built, and the frames still run.
        Program game = Game.Start(Game.AllOff, cmVersion: true, change: () => Object.FindObjectOfType<CMCheats>().ControlledSprites = new SpriteRenderer[0]);
        game.Execute("click CM");
        Assert.DoesNotContain("CMTitle", game.Execute("show"));
        Assert.Empty(Host.Exceptions);
    }
}
