/*
 * Holds a character skin's sprites and tells whether a skin is unlocked.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin", menuName = "Fish Master/Character Skin")]
public class CharacterSkin : ScriptableObject {

    public LootItem LinkedLootID;
    [Space]
    public Sprite Legs;
    [Space]
    public Sprite[] IdleAnim;
    [Space]
    public Sprite[] ThrowAnim;
    [Space]
    public Sprite[] CaughtAnim;

    public static bool IsUnlocked(CharacterSkin skin)
    {
        if(!skin) return false;
        // A skin with no linked loot item counts as unlocked; otherwise its item's ID key must
        // hold 1, the value LootBoxManager.UnlockItem writes.
        if(!skin.LinkedLootID) return true;
        if(!PlayerPrefs.HasKey(skin.LinkedLootID.ID)) return false;
        return PlayerPrefs.GetInt(skin.LinkedLootID.ID) == 1;
    }
}
