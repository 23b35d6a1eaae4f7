using UnityEngine;

[CreateAssetMenu( fileName = "New Loot Box", menuName = "Contoso/Loot Box Tool/LootItem")]
public class LootItem : ScriptableObject {

    public string Name;
    /// <summary>
    /// Used as the PlayerPrefs key for the unlock flag, so it must stay unique and unchanged across
    /// builds.
    /// </summary>
    public string ID;
    public Sprite Sprite;
    public LootItemCategory Category;
    public LootItemRarity Rarity;
}

public class LootItemCategory : ScriptableObject
{

}
/// <summary>
/// Rarity rolls test DropRange, so ranges that don't overlap give at most one rarity per roll.
/// </summary>
public class LootItemRarity : ScriptableObject
{
    /// <summary>
    /// La range de 0 à 1 que le rareté peut occuper dans les probabilités de drop
    /// Minimum non compris, maximum compris
    /// </summary>
    public Vector2 DropRange;
    public int Price;
    public float DropRate;
    public Color RarityColor;
}
