/*
 * Pins the numeric and lookup rules of the game: upgrade prices and values per level, how many
 * length levels money buys, the idle earning cap and offline pay, saved-time round trips, loot
 * sorting, index lookups and draws, the perfect-rating text, sprite-sheet frame choice, money
 * label formatting, depth marks and the cheat colour fields. Most tests start a game with saves
 * and then call DataManager, LootBoxManager or scene components directly. Private members are
 * reached through reflection, and Random is reseeded where a draw must be replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules the jobs rest on, each reached through the started game.
/// </summary>
public class RuleTests
{
    // Scene tuning: length 10 x1.5^n (30 + 5n), strength 20 x1.6^n (3 + n), bait 50 x2^n (1 + n),
    // idle 100 x1.8^n (ceil 1.3^n).
    [Theory]
    [InlineData(0, 10, 30, 20, 3, 50, 1, 100, 1)]
    [InlineData(1, 15, 35, 32, 4, 100, 2, 180, 2)]
    [InlineData(3, 33, 45, 81, 6, 400, 4, 583, 3)]
    public void UpgradePricesAndValuesFollowTheLevel(int level, long lengthPrice, int lengthValue, long strengthPrice, int strengthValue, long baitPrice, int baitValue, long idlePrice, int idleValue)
    {
        // All four upgrades share one level, and prices are truncated. At level 3, length costs
        // 10·1.5³ = 33.75 → 33, strength 20·1.6³ = 81.92 → 81 and idle 100·1.8³ = 583.2 → 583,
        // while idle's value is ceil(1.3³ = 2.197) = 3.
        Game.Start(Game.AllOff + ";lineLengthOwned=" + level + ";lineStrengthOwned=" + level + ";baitOwned=" + level + ";idleOwned=" + level);
        DataManager data = DataManager.Instance;
        Assert.Equal(new long[] { lengthPrice, strengthPrice, baitPrice, idlePrice }, new[] { data.LineLengthPrice, data.LineStrengthPrice, data.BaitPrice, data.IdlePrice });
        Assert.Equal(new[] { lengthValue, strengthValue, baitValue, idleValue }, new[] { data.LineLengthValue, data.LineStrengthValue, data.BaitValue, data.IdleValue });
    }

    // The level reached: owned plus the levels bought in a row at 10, 15, 22, 33, 50...; level 60
    // costs about 3.7e11, which the old int cast of EstimateLengthPrice overflowed.
    [Theory]
    [InlineData(0, "9", 0)]
    [InlineData(0, "79", 3)]
    [InlineData(0, "80", 4)]
    [InlineData(2, "100", 4)]
    [InlineData(60, "400000000000", 61)]
    public void MaxPossibleLineLengthCountsTheLevelsMoneyBuysInARow(int owned, string money, int expected)
    {
        // With 79, levels 10 + 15 + 22 = 47 are bought and the next, 33, would need 80, so the
        // result is 3. From level 2, 100 buys 22 + 33 = 55 but not the next 50, so the result is
        // 4.
        Game.Start(Game.AllOff + ";lineLengthOwned=" + owned + ";moneyLong=\"" + money + "\"");
        Assert.Equal(expected, DataManager.Instance.MaxPossibleLineLength);
    }

    // The cap is the dearest of length and strength two levels ahead and the next idle level; the
    // last two rows are past int range (the old int casts of EstimateLength/StrengthPrice).
    [Theory]
    [InlineData(10, 0, 0, 1297d)]
    [InlineData(0, 10, 0, 5629d)]
    [InlineData(0, 0, 3, 1049d)]
    [InlineData(80, 0, 0, 2.750953e15)]
    [InlineData(0, 70, 0, 9.946465e15)]
    public void IdleEarningCapTakesTheDearestPriceAhead(int length, int strength, int idle, double expected)
    {
        // Length 10 gives length level 12 at 10·1.5¹² ≈ 1297.5 → 1297, above idle's 180. Strength
        // 10 gives 20·1.6¹² ≈ 5629.5 → 5629, and idle 3 gives idle level 4 at 100·1.8⁴ ≈ 1049.8 →
        // 1049.
        Game.Start(Game.AllOff + ";lineLengthOwned=" + length + ";lineStrengthOwned=" + strength + ";idleOwned=" + idle);
        // The allowed error is relative, one part in 100 000 of the expected value.
        Assert.Equal(expected, DataManager.Instance.IdleEarningCap, expected * 1e-5);
    }

    // idleOwned 3: IdleValue 3 a minute, cap 1049 (the idle price at level 4).
    [Theory]
    [InlineData(4, 0)]
    [InlineData(5, 15)]
    [InlineData(20, 60)]
    [InlineData(1000, 1049)]
    public void OfflineEarningsStartAtFiveMinutesAndAreCapped(int minutes, long expected)
    {
        // At 3 a minute, 5 minutes pay 15 and 20 minutes pay 60. A thousand minutes would pay
        // 3000, which is capped.
        Game.Start(Game.AllOff + ";idleOwned=3;lastConnection=\"" + Game.Ago(minutes).Replace("\"", "\\\"") + "\"");
        // OnResumeGame is called directly before the earnings are read.
        DataManager.Instance.OnResumeGame();
        Assert.Equal(expected, DataManager.Instance.GetOfflineEarnings());
    }

    [Fact]
    public void SavedTimesRoundTripToTheSecondAndEmptyOnesCountAsMissing()
    {
        // The 750 ms are dropped, not rounded up, so the time reads back as 23:59:58 and keeps the
        // UTC kind.
        DateTime time = new DateTime(2024, 2, 29, 23, 59, 58, 750, DateTimeKind.Utc);
        DataManager.SerializedDateTime read = JsonUtility.FromJson<DataManager.SerializedDateTime>(JsonUtility.ToJson(new DataManager.SerializedDateTime(time)));
        // The bool assertions use the type's conversion to bool, which is false for the empty "{}"
        // object and for null.
        Assert.True(read);
        Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 58, DateTimeKind.Utc), read.ToDateTime());
        Assert.Equal(DateTimeKind.Utc, read.ToDateTime().Kind);
        Assert.False(JsonUtility.FromJson<DataManager.SerializedDateTime>("{}"));
        Assert.False((DataManager.SerializedDateTime)null);

        Game.Start(Game.AllOff);
        // A missing or empty saved time gives -1. A time 90 minutes ago gives 90, and saving now
        // gives 0, so the result counts minutes.
        Assert.Equal(-1, DataManager.Instance.TimeSinceLastLootBox());
        PlayerPrefs.SetString("lastLootBox", "{}");
        Assert.Equal(-1, DataManager.Instance.TimeSinceLastLootBox());
        PlayerPrefs.SetString("lastLootBox", Game.Ago(90));
        Assert.Equal(90, DataManager.Instance.TimeSinceLastLootBox());
        DataManager.Instance.SaveLootBoxTime();
        Assert.Equal(0, DataManager.Instance.TimeSinceLastLootBox());
    }

    [Fact]
    public void LootComparerPutsNewItemsFirstAndEmptyRefsLast()
    {
        Game.Start(Game.AllOff);
        LootItem[] items = LootBoxManager.Instance.LootBoxSettings.ItemsByCategory[0].Items;
        // LootComparer is a private nested type, so it is created through reflection.
        IComparer<LootItemRef> comparer = (IComparer<LootItemRef>)Activator.CreateInstance(typeof(LootChest).GetNestedType("LootComparer", BindingFlags.NonPublic));
        LootItemRef old = new LootItemRef(items[0], false), fresh = new LootItemRef(items[1], true), empty = new LootItemRef(null, true);
        // The expected order puts a new item first, then an old one, then a ref with no item, and
        // null refs last. Refs in the same rank compare as 0 whatever their item or flag.
        List<LootItemRef> content = new List<LootItemRef> { null, empty, old, null, fresh };
        content.Sort(comparer);
        Assert.Equal(new[] { fresh, old, empty, null, null }, content);
        Assert.Equal(0, comparer.Compare(old, new LootItemRef(items[2], false)));
        Assert.Equal(0, comparer.Compare(fresh, new LootItemRef(items[2], true)));
        Assert.Equal(0, comparer.Compare(empty, new LootItemRef(null, false)));
        Assert.Equal(0, comparer.Compare(null, null));
    }

    [Fact]
    public void LootSettingsIndexCodes()
    {
        Game.Start(Game.AllOff);
        LootBoxSettings settings = LootBoxManager.Instance.LootBoxSettings;
        LootItemCategory outfit = settings.ItemCategories[0], prop = settings.ItemCategories[1];
        LootItemCategory otherCategory = ScriptableObject.CreateInstance<LootItemCategory>();
        LootItemRarity common = settings.ItemRarities[0], epic = settings.ItemRarities[2];
        LootItemRarity otherRarity = ScriptableObject.CreateInstance<LootItemRarity>();
        // Null gives -2, an object not in the settings gives -1, and a listed one gives its index.
        Assert.Equal(new[] { -2, 0, 1, -1 }, new[] { settings.GetIndexForCategory(null), settings.GetIndexForCategory(outfit), settings.GetIndexForCategory(prop), settings.GetIndexForCategory(otherCategory) });
        Assert.Equal(new[] { -2, 0, 2, -1 }, new[] { settings.GetIndexForRarity(null), settings.GetIndexForRarity(common), settings.GetIndexForRarity(epic), settings.GetIndexForRarity(otherRarity) });

        // Repeated rows: the first match wins.
        settings.ItemsByCategory = new[] { settings.ItemsByCategory[1], settings.ItemsByCategory[0], settings.ItemsByCategory[0] };
        settings.ItemsByRarity = new[] { settings.ItemsByRarity[2], settings.ItemsByRarity[2] };
        // After the reorder, outfit's row is index 1 and the first of prop's duplicated rows is 0.
        // Epic is found at 0, and common, no longer listed, gives -1.
        Assert.Equal(new[] { 1, 0, 0, -1 }, new[] { settings.GetIndexForCategory(outfit), settings.GetIndexForCategory(prop), settings.GetIndexForRarity(epic), settings.GetIndexForRarity(common) });
        // An empty array and a null array both give -1, not the -2 used for a null argument.
        settings.ItemsByCategory = new CategoryList[0];
        settings.ItemsByRarity = null;
        Assert.Equal(new[] { -1, -1 }, new[] { settings.GetIndexForCategory(outfit), settings.GetIndexForRarity(epic) });
    }

    [Fact]
    public void LootDrawTakesTheRolledCategoryAndRarityAndSavesTheUnlock()
    {
        Game.Start(Game.AllOff + ";Loot_Sailor=1");
        LootBox box = Resources.LoadAll<LootBox>("LootBox")[0];
        HashSet<string> owned = new HashSet<string> { "Loot_Sailor" };
        // Each seed first replays the draws expected from GetLootBoxContent, a category pick and
        // then a roll in (0.001, 1). Reseeding makes the real draw see the same sequence, so the
        // item must belong to that category and its rarity range must hold the roll.
        for (int seed = 1; seed <= 40; seed++)
        {
            UnityEngine.Random.InitState(seed);
            LootItemCategory category = box.m_ItemCat[UnityEngine.Random.Range(0, box.m_ItemCat.Length)].m_ItemCat;
            float roll = UnityEngine.Random.Range(0.001f, 1f);
            UnityEngine.Random.InitState(seed);
            List<LootItemRef> drawn = LootBoxManager.Instance.GetLootBoxContent(box);

            LootItem item = Assert.Single(drawn).Item;
            Assert.Same(category, item.Category);
            Assert.True(roll > item.Rarity.DropRange.x && roll <= item.Rarity.DropRange.y, item.name + " for roll " + roll);
            // New is true only for IDs not owned before this draw, and every drawn ID is saved as
            // 1.
            Assert.Equal(!owned.Contains(item.ID), drawn[0].New);
            Assert.Equal(1, PlayerPrefs.GetInt(item.ID));
            owned.Add(item.ID);
        }
        Assert.InRange(owned.Count, 4, 6);
    }

    // Every rarity spans the whole roll, so all three items of a category are candidates each time.
    [Fact]
    public void LootDrawKeepsToItsCategoryAndSkipsItemsAlreadyInTheBox()
    {
        Game.Start(Game.AllOff);
        LootBoxSettings settings = LootBoxManager.Instance.LootBoxSettings;
        foreach (LootItemRarity rarity in settings.ItemRarities)
        {
            // With every range covering 0 to 1, all items of a category qualify. A three-item
            // outfits box must therefore return three distinct items, none repeated.
            rarity.DropRange = new Vector2(0f, 1f);
        }
        LootBox props = ScriptableObject.CreateInstance<LootBox>(), outfits = ScriptableObject.CreateInstance<LootBox>();
        props.m_ItemCat = new[] { new CategoryRef { m_ItemCat = settings.ItemCategories[1] } };
        props.m_NbItems = 1;
        outfits.m_ItemCat = new[] { new CategoryRef { m_ItemCat = settings.ItemCategories[0] } };
        outfits.m_NbItems = 3;
        for (int seed = 1; seed <= 8; seed++)
        {
            UnityEngine.Random.InitState(seed);
            Assert.Same(settings.ItemCategories[1], LootBoxManager.Instance.GetLootBoxContent(props)[0].Item.Category);
            List<LootItem> drawn = LootBoxManager.Instance.GetLootBoxContent(outfits).Select(r => r.Item).ToList();
            Assert.All(drawn, item => Assert.Same(settings.ItemCategories[0], item.Category));
            Assert.Equal(3, drawn.Distinct().Count());
        }
    }

    [Theory]
    [InlineData(1f, "Perfect!!")]
    [InlineData(0.99f, "Nice!")]
    [InlineData(0.26f, "Nice!")]
    [InlineData(0.24f, "")]
    [InlineData(0f, "")]
    public void PerfectRatingRoundsToARatingBelowTheTopUnlessExact(float value, string expected)
    {
        // Exactly 1 gives "Perfect!!", 0.26 to 0.99 give "Nice!", and 0.24 or 0 give empty text.
        // The "unset" text set before the call shows that the method writes the empty text too.
        Game.Start(Game.AllOn);
        UIManager ui = Object.FindObjectOfType<UIManager>();
        ui.PerfectRating.text = "unset";
        ui.PerfectRatingAnim(value);
        Assert.Equal(expected, ui.PerfectRating.text);
    }

    // Four distinct frames on the body's second animation; CurrentAnimation 1.7 floors to it.
    [Theory]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Clamp, false, 2.7f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Round, GenericSpriteSheet.ClampMethod.Clamp, false, 1.6f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Round, GenericSpriteSheet.ClampMethod.Clamp, false, 1.4f, 1)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Ceil, GenericSpriteSheet.ClampMethod.Clamp, false, 1.2f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Clamp, false, 9f, 3)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Clamp, false, -3f, 0)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Loop, false, 5f, 1)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Loop, false, -5f, 3)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Loop, false, -4f, 0)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.PingPong, false, 2f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.PingPong, false, 5f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.PingPong, false, 9f, 1)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Clamp, true, 1f, 2)]
    [InlineData(GenericSpriteSheet.RoundingMethod.Floor, GenericSpriteSheet.ClampMethod.Loop, true, 5f, 2)]
    public void SpriteSheetRoundsAndWrapsTheFrame(GenericSpriteSheet.RoundingMethod rounding, GenericSpriteSheet.ClampMethod clamping, bool reverse, float frame, int expected)
    {
        // The four skins' legs sprites serve as the frames. Clamp keeps 9 at 3 and -3 at 0, Ceil
        // lifts 1.2 to 2, and Loop takes 5 to 1 and -5 to 3. Reverse mirrors the index, so clamped
        // 1 gives 3 − 1 = 2.
        Program game = Game.Start(Game.AllOff);
        CosmeticsManager cosmetics = Object.FindObjectOfType<CosmeticsManager>();
        Sprite[] frames = cosmetics.Skins.Select(s => s.Legs).ToArray();
        GenericSpriteSheet.SpriteAnim anim = cosmetics.Body.Animations[1];
        anim.AllFrames = frames;
        anim.Rounding = rounding;
        anim.Clamping = clamping;
        anim.PlayInReverse = reverse;
        cosmetics.Body.CurrentAnimation = 1.7f;
        cosmetics.Body.CurrentFrame = frame;
        // One frame has to pass before the renderer's sprite reflects the new frame.
        game.Frames(1);
        Assert.Same(frames[expected], cosmetics.Body.GetComponent<SpriteRenderer>().sprite);
    }

    [Theory]
    [InlineData("moneyLong=\"1234567\"", "MoneyText: $1 234 567\n")]
    [InlineData("idleOwned=0", "+$1/min")]
    [InlineData("idleOwned=36", "+$12.65k/min")]
    [InlineData("idleOwned=45", "+$134.1k/min")]
    [InlineData("idleOwned=53", "+$1.09M/min")]
    [InlineData("idleOwned=62", "+$11.6M/min")]
    [InlineData("idleOwned=71", "+$123M/min")]
    [InlineData("lineStrengthOwned=0", "<size=110%>$20\n")]
    [InlineData("lineStrengthOwned=14", "<size=97.14285%>$14 411\n")]
    [InlineData("lineStrengthOwned=40", "<size=65%>$2 923 005 184\n")]
    public void LabelsGroupMoneyWithSpacesAndShortenOfflineEarnings(string saves, string shown)
    {
        // Money is grouped with spaces, idle earnings are shortened with k and M, and the price
        // label's size shrinks as the price grows longer.
        Program game = Game.Start(Game.AllOff + ";" + saves);
        Assert.Contains(shown, game.Execute("show"));
    }

    // depthMeasurements 10, sub-marks 2, depths -10 to -70: marks every 5 m from -10 to -65.
    [Fact]
    public void DepthMarksLabelWholeMeasuresAndHalveSubMarks()
    {
        Game.Start(Game.AllOff);
        // The labels are sorted from shallow to deep, and their parents sit every 5 m from -10 to
        // -65, twelve marks.
        TextMeshPro[] labels = Object.FindObjectsOfType<TextMeshPro>().Where(t => t.name == "DepthLabel").OrderByDescending(t => t.transform.position.y).ToArray();
        Assert.Equal(Enumerable.Range(0, 12).Select(i => -10f - 5f * i), labels.Select(t => t.transform.parent.position.y));
        foreach (TextMeshPro label in labels)
        {
            float depth = label.transform.parent.position.y;
            // For negative floats % keeps the sign, so -20 % 10 is -0, which equals 0, and -15 %
            // 10 is -5.
            bool whole = depth % 10f == 0f;
            // Depths that are whole multiples of 10 get "<depth>m" and full scale; the others get
            // empty text and half width. The text uses the invariant culture that Game.Start sets.
            Assert.Equal(whole ? depth + "m" : "", label.text);
            Assert.Equal(whole ? 1f : 0.5f, label.transform.parent.localScale.x);
        }
        Assert.Equal("-10m -20m -30m -40m -50m -60m", string.Join(" ", labels.Where(t => t.text != "").Select(t => t.text)));
    }

    [Fact]
    public void CheatColourFieldsAcceptShortHexAndRestoreTheLastValidColour()
    {
        // cmVersion builds the cheat panel, and Open creates its colour fields.
        Program game = Game.Start(Game.AllOff, cmVersion: true);
        CMCheats cheats = Object.FindObjectOfType<CMCheats>();
        cheats.Open();
        CMColor sea = Object.FindObjectsOfType<CMColor>().Single(c => c.Label.text == "Sea color 0");
        // Short hex "#f00" expands to "#FF0000FF". Text that does not parse, such as "red-ish",
        // restores the last valid text and value.
        sea.UpdateColor("#f00");
        Assert.Equal("#FF0000FF", sea.ColorField.text);
        Assert.Equal(Color.red, sea.Value);
        sea.UpdateColor("red-ish");
        Assert.Equal("#FF0000FF", sea.ColorField.text);
        Assert.Equal(Color.red, sea.Value);
        // The eight-digit form carries alpha, 0x80 = 128/255, which reaches the sea colour after
        // one frame.
        sea.UpdateColor("#00ff0080");
        Assert.Equal("#00FF0080", sea.ColorField.text);
        game.Frames(1);
        Assert.Equal(new Color(0f, 1f, 0f, 128f / 255f), cheats.SeaObject.colorArray[0].CurrentColor);

        CMSpriteController sky = Object.FindObjectsOfType<CMSpriteController>().Single(c => c.NameLabel.text == "Sky");
        string before = sky.ColorField.text;
        // "#12" is rejected, and the field keeps its previous text.
        sky.UpdateColor("#12");
        Assert.Equal(before, sky.ColorField.text);
        sky.UpdateColor("#0f0");
        Assert.Equal("#00FF00FF", sky.ColorField.text);
        Assert.Equal(Color.green, sky.SR.color);
        sky.UpdateColor("#00ff00zz");
        Assert.Equal("#00FF00FF", sky.ColorField.text);
        Assert.Equal(Color.green, sky.SR.color);
        Assert.Empty(Host.Exceptions);
    }
}
