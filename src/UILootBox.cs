/*
 * Fills in and animates the loot reveal panel for one LootItem. OpenLootBox branches on whether
 * the item is a skin or a prop, and on whether it is new. New items are applied through
 * CosmeticsManager, while duplicates show a money banner and pay the rarity price to the player
 * 1.5 seconds later. ActivateButton and CloseButton switch the shared UILootChestButton between
 * its open and close modes, and HideUI or HideNow dismiss the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILootBox : MonoBehaviour
{
    public Animator animator;
    public Image lootImage;
    public TextMeshProUGUI type;
    public TextMeshProUGUI name;
    public GameObject button;
    public LootItemCategory skin;
    public Animator buttonAnimator;
    
    public TextMeshProUGUI moneyText;
    public Animator duplicateAnimator;
    
    bool isNew;
    /// <summary>
    /// Price of the last duplicate, read when the delayed AddChestScore call fires.
    /// </summary>
    int chestValue;

    public PlayerController playerController;

    public CosmeticsManager cosmeticManager;

    public void ActivateButton()
    {
        button.SetActive(true);
        button.GetComponent<UILootChestButton>().AppearButton();
    }

    public void OpenLootBox(LootItem _item, bool _isNew)
    {
        button.SetActive(false);
        isNew = _isNew;

        if (_item.Category == skin)
        {
            type.text = "OUTFIT";
            lootImage.sprite = _item.Sprite;
            name.text = _item.Name;
            SingletonMB<UIManager>.Instance.uiSkins.UnlockNewSkin();
            if(!_isNew)
            {
                duplicateAnimator.SetTrigger("Appear");
                chestValue = _item.Rarity.Price;
                moneyText.text = "+ $" + chestValue;
                // Invoke finds the method by name, so renaming AddChestScore breaks the payout
                // without a compile error.
                Invoke("AddChestScore", 1.5f);
            } else
            {
                cosmeticManager.ChangeSkin(_item);
            }
        }
        else
        {
            type.text = "ITEM";
            if(!_isNew)
            {
                duplicateAnimator.SetTrigger("Appear");
                chestValue = _item.Rarity.Price;
                moneyText.text = "+ $" + chestValue;
                Invoke("AddChestScore", 1.5f);

                // A duplicate prop shows a random prop from below currentProp, not necessarily the
                // one drawn.
                GameObject prop = cosmeticManager.Props[Random.Range(0, cosmeticManager.currentProp)].gameObject;
                lootImage.sprite = prop.GetComponent<SpriteRenderer>().sprite;
                name.text = prop.name;
            } else
            {
                cosmeticManager.UnlockNextProp();
                Debug.Log("Next Prop");
                // Shows the prop at currentProp - 1 once UnlockNextProp has run.
                GameObject prop = cosmeticManager.Props[cosmeticManager.currentProp - 1].gameObject;
                lootImage.sprite = cosmeticManager.Props[cosmeticManager.currentProp - 1].sprite;
                name.text = prop.name;
            }
        }
        animator.SetTrigger("Appear");
    }

    void AddChestScore()
    {
        playerController.AddChestScore(chestValue);
    }
    
    public void CloseButton()
    {
        button.SetActive(true);
        button.GetComponent<UILootChestButton>().AppearCloseButton();
    }

    public void HideUI()
    {
        animator.SetTrigger("Hide");
        // The duplicate banner is dismissed only when OpenLootBox showed it.
        if (!isNew)
        {
            isNew = false;
            duplicateAnimator.SetTrigger("Disappear");
        }
    }

    public void HideNow()
    {
        animator.SetTrigger("HideNow");
        if (!isNew)
        {
            isNew = false;
            duplicateAnimator.SetTrigger("Disappear");
        }
    }
}
