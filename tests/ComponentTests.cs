using UnityEngine;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void SceneComponentsDoTheirPart()
    {
        Program game = Game.Start(Game.AllOff);
        // The tween samples: a relative yoyo move, and a four-loop yoyo sequence back to the start.
        Basics basics = Object.FindObjectOfType<Basics>();
        Sequences sequences = Object.FindObjectOfType<Sequences>();
        game.Execute("wait 1");
        Assert.True((basics.cubeA.position - new Vector3(-2f, 2f, 0f)).magnitude < 0.05f);
        Assert.True((basics.cubeB.position - new Vector3(-2f, 2f, 0f)).magnitude < 0.05f);
        Assert.Equal(2f, sequences.target.position.y, 1);
        game.Execute("wait 1");
        Assert.True(basics.cubeA.position.magnitude < 0.2f);
        Assert.Equal(0.2f, sequences.target.localScale.y, 1);
        Assert.Equal(4f, sequences.target.position.x, 1);
        game.Execute("wait 6.5");
        Assert.Equal(Vector3.zero, sequences.target.position);
        Assert.Equal(Vector3.one, sequences.target.localScale);

        // The body's sprite sheet shows the idle animation's first frame.
        Assert.Equal("DefaultSkinIdle1", Object.FindObjectOfType<CosmeticsManager>().Body.GetComponent<SpriteRenderer>().sprite.name);

        // InfoView hides itself at start and shows the description it is given.
        Assert.Null(Object.FindObjectOfType<InfoView>());
        InfoView.Instance.SetDescription("Hello");
        InfoView.Instance.SetActive(true);
        Assert.Contains("InfoText: Hello", game.Execute("show"));

        // Background fish start at a screen edge, facing inwards.
        BackgroundFish background = Object.FindObjectOfType<BackgroundFish>();
        background.Init(ScriptableObject.CreateInstance<FishGroup>(), -15f);
        Vector3 start = background.transform.position;
        Assert.Equal(4.5f, Mathf.Abs(start.x), 3);
        Assert.Equal(-15f, start.y);
        Assert.Equal(start.x > 0f, background.GetComponent<SpriteRenderer>().flipX);

        // The score popup floats up, fades and removes itself.
        Fish fish = Object.FindObjectOfType<Fish>();
        fish.SpawnScore();
        game.Execute("wait 0.5");
        Assert.Contains("ScoreIncrement(Clone): +$" + fish.Reward, game.Execute("show"));
        game.Execute("wait 1");
        Assert.DoesNotContain("ScoreIncrement(Clone)", game.Execute("show"));

        // The god rays turn at their rotator's speed.
        GameManager.Instance.lootChestVisual.gameObject.SetActive(true);
        game.Execute("wait 1");
        Assert.Equal(30f, GameManager.Instance.lootChestVisual.godray.transform.eulerAngles.z, 0);

    }

    [Fact]
    public void CameraStaysCentredWhileTheHookIsSteered()
    {
        Program game = Game.Start(Game.AllOff);
        game.Execute("tap");
        game.Execute("wait 2.5");
        game.Execute("drag 200");
        Assert.InRange(Game.Player.transform.position.x, 1f, 2f);
        Assert.Equal(0f, Camera.main.transform.position.x);
    }
}
