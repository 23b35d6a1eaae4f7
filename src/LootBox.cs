using UnityEngine;

[CreateAssetMenu( fileName = "New Loot Box", menuName ="Contoso/Loot Box Tool/LootBox")]
public class LootBox : ScriptableObject {

    /// <summary>
    /// Each revealed item picks one entry here with equal weight, so listing a category twice
    /// doubles its chance.
    /// </summary>
    public CategoryRef[] m_ItemCat;
    public RarityRef[] m_ItemRarity;
    /// <summary>
    /// Number of items revealed when unlocking the loot box
    /// </summary>
    public int m_NbItems;
}

/// <summary>
/// Reference for a loot item category, and weither it is guaranteed to appear or not
/// </summary>
[System.Serializable]
public class CategoryRef{
    public LootItemCategory m_ItemCat;
    public bool m_Guaranteed;
}
/// <summary>
/// Reference for a loot item rarity, and weither it is guaranteed to appear or not
/// </summary>
[System.Serializable]
public class RarityRef {
    public LootItemRarity m_ItemRarity;
    public bool m_Guaranteed;
}
