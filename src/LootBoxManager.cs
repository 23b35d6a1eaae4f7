/*
 * Draws the contents of loot boxes and records unlocks in PlayerPrefs. Awake loads every LootItem
 * and LootBox from Resources and notes which items are already unlocked. GetLootBoxContent makes
 * one draw per item slot; each draw picks a category, rolls a rarity band and picks one surviving
 * candidate. Results go into a single shared list, which each new box clears and RerollItem
 * appends to.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootBoxManager : MonoBehaviour {


    public delegate void CallBackBox();
    private CallBackBox CallBackLootBox;

    public static LootBoxManager Instance;

    public LootBoxSettings LootBoxSettings;
    /// <summary>
    /// If true, new items or old item get equal drop chances
    /// If false, unlocked items are not selectable for a box
    /// </summary>
    public bool DuplicateInBox;

    private List<LootBox> LootBox;
    private List<LootItem> ItemsUnlockedGlo;
    private List<LootItemRef> ItemsUnlockedBox;
    private List<LootItem> Items;
    private List<LootItem> Candidates;
    private LootBox ActualLootBox;

    private float RateMax;

    void Awake()
    {
        // Singleton init
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        LootBox = new List<LootBox>();
        ItemsUnlockedGlo = new List<LootItem>();
        ItemsUnlockedBox = new List<LootItemRef>();
        Items = new List<LootItem>();
        Candidates = new List<LootItem>();

        // The unlocked subset is found with the same PlayerPrefs check that UnlockItem writes to.
        Items.AddRange(Resources.LoadAll<LootItem>("Items"));

        for (int i = 0; i < Items.Count; i++)
        {
            if (HasUnlockedItem(Items[i]))
            {
                ItemsUnlockedGlo.Add(Items[i]);
            }
        }

        LootBox.AddRange(Resources.LoadAll<LootBox>("LootBox"));
    }

    public List<LootItemRef> GetLootBoxContent(LootBox _Box)
    {
        // The returned list is this same shared list, so a caller's reference is cleared by the
        // next box and grows on RerollItem.
        ItemsUnlockedBox.Clear();

        ActualLootBox = _Box;

        for (int i = 0; i < _Box.m_NbItems; i++)
        {
            SetItemCat(_Box);
        }

        return ItemsUnlockedBox;
    }

    private void SetItemCat(LootBox _Box)
    {
        // Each m_ItemCat entry is equally likely.
        int rand = Random.Range(0, _Box.m_ItemCat.Length);

        SetItemRarity(_Box.m_ItemCat[rand].m_ItemCat);
    }

    private void SetItemRarity(LootItemCategory _ItemCategory)
    {
        Candidates.Clear();
        // The category must have an entry in LootBoxSettings.ItemsByCategory, since a null result
        // cannot be added to the list.
        Candidates.AddRange(LootBoxSettings.GetItemsForCategory(_ItemCategory));

        // One roll per draw selects a rarity band, and items survive only if DropRange.x < rand <=
        // DropRange.y for their rarity. With bands (0, 0.7] and (0.7, 1], a roll of 0.8 keeps only
        // the second band's items.
        float rand = Random.Range(0.001f, 1f);

        // Walking backwards lets RemoveAt drop entries without skipping the next one.
        for (int i = Candidates.Count-1; i >= 0 ; i--)
        {
            if (rand <= Candidates[i].Rarity.DropRange.x || rand > Candidates[i].Rarity.DropRange.y)
            {
                Debug.Log("Removing candidate " + Candidates[i].name + "(" + Candidates[i].Rarity + ") because rate was " + rand);
                Candidates.RemoveAt(i);
            }

            else 
            {
                // Without DuplicateInBox, only items already drawn for this box are removed; items
                // unlocked in earlier boxes stay.
                if (!DuplicateInBox && HasAlreadyUnlockedInBox(Candidates[i]))
                {
                    Candidates.RemoveAt(i);
                }
            }
        }

        SetItemToUnlock();        
    }

    private void SetItemToUnlock()
    {
        // A roll that left no candidate draws nothing, so the box holds one item fewer.
        if (Candidates.Count == 0)
        {
            return;
        }

        int rand = Random.Range(0, Candidates.Count);
        

        // New is true only if the item was locked before this draw. A repeat of it later in the
        // same box gets false, because it is unlocked just below.
        ItemsUnlockedBox.Add( new LootItemRef(Candidates[rand], !HasUnlockedItem(Candidates[rand])) );

        if (!HasUnlockedItem(Candidates[rand]))
        {
            UnlockItem(Candidates[rand]);
        }
    }

    private void UnlockItem(LootItem _Item)
    {
        PlayerPrefs.SetInt(_Item.ID, 1);
        ItemsUnlockedGlo.Add(_Item);
    }

    public List<LootItemRef> GetItemUnlockedInBox()
    {
        return ItemsUnlockedBox;
    }

    /// <summary>
    /// Integer division rounds down, so a Price of 25 refunds 12.
    /// </summary>
    private int SkinPriceRefund(LootItemRarity _Rarity)
    {
        // Le prix du remboursement est la moitié du prix de l'item

        return _Rarity.Price / 2;        
    }

    private bool HasUnlockedItem(LootItem _Item)
    {
        // A missing key and any stored value other than 1 both count as locked.
        if (!PlayerPrefs.HasKey(_Item.ID))
        {
            return false;
        }

        if (PlayerPrefs.GetInt(_Item.ID) == 1)
        {
            return true;
        }

        return false;

    }

    private bool HasAlreadyUnlockedInBox(LootItem _Item)
    {
        if (ItemsUnlockedBox == null)
        {
            return false;
        }

        else if (ItemsUnlockedBox.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < ItemsUnlockedBox.Count; i++)
        {
            // The LootItemRef is compared through its implicit conversion to LootItem.
            if (ItemsUnlockedBox[i] == _Item)
            {
                return true;
            }
        }

        return false;
    }

    public void RerollItem()
    {
        // Adds one more draw to the current box's list and keeps the earlier ones; a box must have
        // been opened first.
        SetItemCat(ActualLootBox);
    }

    public void ReturnItemUnlock(CallBackBox _CallBack)
    {
        CallBackLootBox = _CallBack;
    }

    private void SetNewRateMax(float _Rate)
    {
        if(_Rate > RateMax)
        {
            RateMax = _Rate;
        }

        else
        {
            return;
        }
    }
}

/// <summary>
/// Pairs a drawn item with whether it was newly unlocked. It converts implicitly to its LootItem
/// (null stays null) and to true when not null.
/// </summary>
public class LootItemRef
{
    public LootItem Item;
    public bool New;

    public LootItemRef(LootItem i, bool n)
    {
        Item = i;
        New = n;
    }

    public static implicit operator LootItem(LootItemRef r)
    {
        if (r == null)
        {
            return null;
        }

        return r.Item;
    }

    public static implicit operator bool(LootItemRef r)
    {
        return r != null; 
    }
}
