/*
 * Holds the loot tool's categories and rarities and maps each one to its items. The lookups scan
 * the arrays in order and return the first entry whose key matches.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "New Settings", menuName = "Contoso/Loot Box Tool/LootBoxSettings")]
public class LootBoxSettings : ScriptableObject {

    public LootItemCategory[] ItemCategories;
    public LootItemRarity[] ItemRarities;

    public CategoryList[] ItemsByCategory;
    public RarityList[] ItemsByRarity;

    public LootItem[] GetItemsForCategory(LootItemCategory c)
    {
        for (int i = 0; i < ItemsByCategory.Length; i++)
        {
            if(ItemsByCategory[i].Category == c)
            {
                return ItemsByCategory[i].Items;
            }
        }
        // No matching entry gives null rather than an empty array.
        return null;
    }

    public LootItem[] GetItemsForRarity(LootItemRarity r)
    {
        for (int i = 0; i < ItemsByRarity.Length; i++)
        {
            if (ItemsByRarity[i].Rarity == r)
            {
                return ItemsByRarity[i].Items;
            }
        }
        return null;
    }

    public int GetIndexForCategory(LootItemCategory c)
    {
        // Index lookups return -2 for a null argument and -1 for a missing or empty table or for
        // no match. Otherwise they return the first matching index, so a category in slot 2
        // returns 2.
        if(c == null)
        {
            return -2;
        }
        if(ItemsByCategory == null)
        {
            return -1;
        }
        if(ItemsByCategory.Length == 0)
        {
            return -1;
        }

        for (int i = 0; i < ItemsByCategory.Length; i++)
        {
            if(ItemsByCategory[i].Category == c)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Uses the same result codes as GetIndexForCategory, over ItemsByRarity.
    /// </summary>
    public int GetIndexForRarity(LootItemRarity r)
    {
        if (r == null)
        {
            return -2;
        }
        if (ItemsByRarity == null)
        {
            return -1;
        }
        if (ItemsByRarity.Length == 0)
        {
            return -1;
        }

        for (int i = 0; i < ItemsByRarity.Length; i++)
        {
            if (ItemsByRarity[i].Rarity == r)
            {
                return i;
            }
        }

        return -1;
    }
}

/// <summary>
/// One row of the category table: a category and the items it offers; RarityList below does the
/// same for rarities.
/// </summary>
[System.Serializable]
public class CategoryList
{
    public LootItemCategory Category;
    public LootItem[] Items;
}

[System.Serializable]
public class RarityList
{
    public LootItemRarity Rarity;
    public LootItem[] Items;
}
