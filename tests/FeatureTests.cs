/*
 * Drives the game's optional features end to end through a started Program: the perfect-throw
 * rating, the day-time cycle, the loot chest from catch to cooldown, and restored cosmetics. Each
 * test writes saves that switch the three A/B flags on or off, sends text commands such as tap,
 * wait, drag, key, press and click, and then reads live scene objects, the "show" text or
 * PlayerPrefs. Later assertions depend on the commands before them, so the order of steps within a
 * test matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FeatureTests
{
    [Fact]
    public void PerfectThrowRatesTheTimingAndDivesDeeper()
    {
        // Only the perfect-throw flag is on, so daytime and loot behaviour stay out of the timing
        // checks.
        Program game = Game.Start("ABTest_Perfect=1;ABTest_Daytime=0;ABTest_Loot=0");
        UIManager ui = Object.FindObjectOfType<UIManager>();
        // After 0.45 s the perfect group has fully faded in; the check on the indicator only
        // asserts it is no longer at x -200.
        game.Execute("wait 0.45");
        Assert.Equal(1f, ui.PerfectGroup.alpha);
        Assert.NotEqual(-200f, ui.PerfectIndicator.localPosition.x);
        game.Execute("tap");
        Assert.Contains("PerfectRating: Perfect!!", game.Execute("show"));
        // The camera's resting position is kept so the test can see it move 0.55 s after the throw
        // and come back to exactly the same position 0.2 s later.
        Vector3 cameraRest = Camera.main.transform.localPosition;
        game.Execute("wait 0.55");
        Assert.NotEqual(cameraRest.y, Camera.main.transform.localPosition.y);
        Assert.True(Game.Player.PerfectParticles.isPlaying);
        game.Execute("wait 0.2");
        Assert.Equal(cameraRest, Camera.main.transform.localPosition);
        Assert.Equal(10f, Game.Player.DiveBubbles.emission.rateOverDistanceMultiplier, 3);
        // After 1.8 more seconds the dive has ended in the Fishing state.
        game.Execute("wait 1.8");
        // Line 30 plus the extra depth of 10 for a perfect throw.
        Assert.Equal(PlayerController.PlayerState.Fishing, Game.Player.state);
        Assert.InRange(Game.Player.transform.position.y, -40.5f, -38.5f);
    }

    [Fact]
    public void DaytimeChangesWithKeyTInTheEditorAndOnResumeAndEverythingFollows()
    {
        // Editor mode is needed for key T to change the phase, and only the daytime flag is on.
        Program game = Game.Start("ABTest_Perfect=0;ABTest_Daytime=1;ABTest_Loot=0", editor: true);
        GameManager manager = GameManager.Instance;
        // The start phase is read rather than assumed, and each press is checked modulo 4: from
        // phase 2, the third press gives (2 + 3) % 4 = 1, and the fourth press returns to the
        // start.
        int phase = manager.CurrentDayTime;
        for (int i = 1; i <= 4; i++)
        {
            game.Execute("key T");
            int now = (phase + i) % 4;
            Assert.Equal(now, manager.CurrentDayTime);
            UIManager ui = Object.FindObjectOfType<UIManager>();
            // Only the blue channel of the money text is compared with the UI's colour for the
            // phase.
            Assert.Equal(ui.DaytimeColors[now].b, Game.Find<TMPro.TextMeshProUGUI>("MoneyText").color.b);
            SeaBackgroundController sea = Object.FindObjectOfType<SeaBackgroundController>();
            Assert.Equal(sea.colorArray[0].DayColors[now], sea.colorArray[0].CurrentColor);
            DaytimeObjects daytime = Object.FindObjectOfType<DaytimeObjects>();
            // Phase 3 is the only phase where the first daytime target is active, and the only
            // phase where the surface's second element sprite is hidden.
            Assert.Equal(now == 3, daytime.Targets[0].TargetObjects[0].activeSelf);
            EnvElement sun = Object.FindObjectOfType<SurfaceBackgroundController>().VisualElements[1];
            Assert.Equal(now != 3, sun.SpriteObject.gameObject.activeSelf);
        }

        // Setting lastDayChange six minutes back through reflection lets one resume advance
        // exactly one phase. The immediate second resume does not advance again.
        Game.Set(manager, "lastDayChange", System.DateTime.UtcNow.AddMinutes(-6));
        game.Execute("resume");
        Assert.Equal((phase + 1) % 4, manager.CurrentDayTime);
        game.Execute("resume");
        Assert.Equal((phase + 1) % 4, manager.CurrentDayTime);

        // With the daytime flag off, key T leaves CurrentDayTime at 0 even in the editor.
        game = Game.Start(Game.AllOff, editor: true);
        game.Execute("key T");
        Assert.Equal(0, GameManager.Instance.CurrentDayTime);
    }

    [Fact]
    public void ChestIsHookedOpenedRevealedAndStartsItsCooldown()
    {
        // lineLengthOwned 2 gives a length of 30 + 5·2 = 40, the hook depth the chest's placement
        // is measured from. The owned strength lets the hook bring the chest up.
        Program game = Game.Start("ABTest_Perfect=0;ABTest_Daytime=0;ABTest_Loot=1;lineStrengthOwned=20;lineLengthOwned=2");
        // Forcing the spawn makes the next tap's roll place a chest.
        GameManager.Instance.ForceChestSpawn = true;
        game.Execute("tap");
        LootChest chest = Object.FindObjectOfType<LootChest>();
        // Ten above the hook's depth (-40), but no shallower than the scene's -35.
        Assert.Equal(-35f, chest.transform.position.y);
        // The drag amount is the chest's x divided by 0.01, so a chest at x 1.5 gives "drag 150".
        // Invariant culture keeps the decimal point in the command.
        game.Execute("drag " + (chest.transform.position.x / 0.01f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        game.Execute("wait 20");
        Assert.True(GameManager.Instance.lootChestVisual.gameObject.activeSelf);
        Assert.Contains("ChestButtonText: OPEN", game.Execute("show"));

        // An empty reply means the press was accepted.
        Assert.Equal("", game.Execute("press ChestButton"));
        game.Execute("wait 2");
        string shown = game.Execute("show");
        Assert.Contains("ChestButtonText: CLOSE", shown);
        // The revealed item is found by matching "LootName: <name>\n" against every LootItem under
        // Resources/Items. Single fails unless exactly one matches, and the item's ID is then
        // saved as 1.
        LootItem item = Resources.LoadAll<LootItem>("Items").Single(i => shown.Contains("LootName: " + i.Name + "\n"));
        Assert.Equal(1, PlayerPrefs.GetInt(item.ID));
        // An outfit is equipped as the current skin; any other item selects prop 1.
        if (item.Category.name == "Outfit")
        {
            Assert.Contains("LootType: OUTFIT", shown);
            Assert.Contains("NewSkinNotice: NEW OUTFIT!", shown);
            Assert.Equal(item, Object.FindObjectOfType<CosmeticsManager>().Skins[Object.FindObjectOfType<CosmeticsManager>().currentSkin].LinkedLootID);
        }
        else
        {
            Assert.Contains("LootType: ITEM", shown);
            Assert.Equal(1, Object.FindObjectOfType<CosmeticsManager>().currentProp);
        }

        game.Execute("press ChestButton");
        game.Execute("wait 1");
        Assert.Equal("", game.Execute("click Collect"));
        game.Execute("wait 3");
        Assert.Contains("state=None", game.Execute("show"));
        Assert.False(GameManager.Instance.lootChestVisual.gameObject.activeSelf);
        // A value of 0 means the opening time was saved just now, which starts the cooldown.
        Assert.Equal(0, DataManager.Instance.TimeSinceLastLootBox());
        // The cooldown holds the next chest back, even when its roll is forced.
        game.Execute("tap");
        Assert.Null(Object.FindObjectOfType<LootChest>());
        // Host.Exceptions collects errors raised inside the game; it must be empty.
        Assert.Empty(Host.Exceptions);

        // A rarity roll that no item takes leaves the chest empty: it is caught and gone, and
        // nothing is shown.
        game = Game.Start("ABTest_Perfect=0;ABTest_Daytime=0;ABTest_Loot=1;lineStrengthOwned=20;lineLengthOwned=2", change: () =>
        {
            // The change runs before the scene wakes. With every drop range at (1, 1), no roll can
            // satisfy "above x and at most y", so no item is drawn.
            foreach (LootItemRarity rarity in Object.FindObjectOfType<LootBoxManager>().LootBoxSettings.ItemRarities)
            {
                rarity.DropRange = new Vector2(1f, 1f);
            }
        });
        GameManager.Instance.ForceChestSpawn = true;
        game.Execute("tap");
        chest = Object.FindObjectOfType<LootChest>();
        game.Execute("drag " + (chest.transform.position.x / 0.01f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        game.Execute("wait 20");
        // A destroyed Unity object compares equal to null through Unity's overloaded ==, which
        // Assert.Null would not detect.
        Assert.True(chest == null);
        Assert.False(GameManager.Instance.lootChestVisual.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CosmeticsAreRestoredAndTheSkinChangesToUnlockedOnes()
    {
        // Legs[0] shows the sailor legs and only the first two props are active; clicking Skin
        // switches to skin 0 and saves it.
        Program game = Game.Start(Game.AllOff + ";Loot_Sailor=1;Loot_Flag=1;Loot_Lamp=1;CurrentSkin=1");
        CosmeticsManager cosmetics = Object.FindObjectOfType<CosmeticsManager>();
        Assert.Equal("SailorSkinLegs", cosmetics.Legs[0].sprite.name);
        Assert.Equal(new[] { true, true, false }, cosmetics.Props.Select(p => p.gameObject.activeSelf));
        game.Execute("click Skin");
        Assert.Equal("DefaultSkinLegs", cosmetics.Legs[1].sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentSkin"));
        // Outside editor mode key S leaves the skin unchanged.
        game.Execute("key S");
        Assert.Equal(0, cosmetics.currentSkin);

        // Restart reuses the same saves file in editor mode. Two S presses reach the captain skin,
        // whose idle frames replace the body's first animation, and key P activates the third
        // prop.
        game = Game.Restart(editor: true);
        cosmetics = Object.FindObjectOfType<CosmeticsManager>();
        game.Execute("key S");
        game.Execute("key S");
        Assert.Equal("CaptainSkin", cosmetics.Skins[cosmetics.currentSkin].name);
        Assert.Equal("CaptainSkinIdle1", cosmetics.Body.Animations[0].AllFrames[0].name);
        game.Execute("key P");
        Assert.True(cosmetics.Props[2].gameObject.activeSelf);
    }
}
