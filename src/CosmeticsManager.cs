/*
 * Applies the player's saved cosmetics. At start it shows a prop slot for each unlocked loot item
 * and equips the saved skin index, copying that skin's leg sprite and animation frames onto the
 * character. Skins can be cycled or picked by loot item, and each equip stores the index in
 * PlayerPrefs.
 */
using UnityEngine;

public class CosmeticsManager : MonoBehaviour
{
    [Header("Data")]
    public CharacterSkin[] Skins;
    public LootItem[] PropsItems;

    [Header("Objects")]
    public SpriteRenderer[] Legs;
    public GenericSpriteSheet Body;
    public SpriteRenderer[] Props;

    [HideInInspector]
    public int currentSkin;
    /// <summary>
    /// Counts props shown so far and doubles as the index of the next free slot in Props.
    /// </summary>
    [HideInInspector]
    public int currentProp;

    private void Start()
    {
        for (int i = 0; i < PropsItems.Length; i++)
        {
            if (currentProp >= Props.Length)
            {
                break;
            }

            if (PropsItems[i])
            {
                // A loot item counts as unlocked when its ID key holds 1; slots fill in order
                // until Props runs out.
                if (PlayerPrefs.HasKey(PropsItems[i].ID) && PlayerPrefs.GetInt(PropsItems[i].ID) == 1)
                {
                    Props[currentProp].gameObject.SetActive(true);
                    currentProp++;
                }
            }
        }

        currentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
        EquipCurrentSkin();
    }

    private void Update()
    {
        // Editor-only shortcuts: S cycles skins ignoring locks, P shows the next prop.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                CycleSkin(true);
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                UnlockNextProp();
            }
        }
    }

    public void CycleSkin(bool ignoreUnlocked = false)
    {
        currentSkin++;

        // Wraps to the first skin, so with 3 skins index 2 steps to 0.
        if (currentSkin >= Skins.Length)
        {
            currentSkin = 0;
        }

        if (!ignoreUnlocked)
        {
            // Steps on past locked skins, wrapping the same way.
            while (!CharacterSkin.IsUnlocked(Skins[currentSkin]))
            {
                currentSkin++;

                if (currentSkin >= Skins.Length)
                {
                    currentSkin = 0;
                }
            }
        }

        EquipCurrentSkin();
    }

    public void ChangeSkin(LootItem _item)
    {
        for (int i = 0; i < Skins.Length; i++)
        {
            // With no match the current skin stays equipped.
            if (Skins[i].LinkedLootID == _item)
            {
                currentSkin = i;
                EquipCurrentSkin();
                return;
            }
        }
    }

    private void EquipCurrentSkin()
    {
        for (int i = 0; i < 2; i++)
        {
            Legs[i].sprite = Skins[currentSkin].Legs;
        }

        // Body animation slots 0, 1 and 2 receive the idle, throw and caught frames.
        Body.Animations[0].AllFrames = Skins[currentSkin].IdleAnim;
        Body.Animations[1].AllFrames = Skins[currentSkin].ThrowAnim;
        Body.Animations[2].AllFrames = Skins[currentSkin].CaughtAnim;

        PlayerPrefs.SetInt("CurrentSkin", currentSkin);
    }

    /// <summary>
    /// Called for a new prop from a chest and by the P key in the editor; props turned on here are
    /// not saved (a chest's prop comes back at start from its loot item's unlock flag).
    /// </summary>
    public void UnlockNextProp()
    {
        if (currentProp >= Props.Length)
        {
            return;
        }

        Props[currentProp].gameObject.SetActive(true);
        currentProp++;
    }
}
