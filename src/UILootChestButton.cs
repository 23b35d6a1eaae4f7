/*
 * Serves as both the open and the close button of the loot chest. AppearButton and
 * AppearCloseButton set the mode and label, and a press plays the pressed animation. On release
 * the button calls OpenChest or CloseChest on lootChestVisual according to that mode, then
 * deactivates itself.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class UILootChestButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Animator buttonUI;
    public TextMeshProUGUI buttonText;

    public LootChestVisual lootChestVisual;

    bool isAppearButton = true;
    
    public void AppearButton()
    {
        isAppearButton = true;
        buttonUI.SetTrigger("Appear");
        buttonText.text = "OPEN";
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        buttonUI.SetTrigger("Pressed");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        buttonUI.SetTrigger("Disappear");
        Debug.Log("ButtonPressed");

        if (isAppearButton)
        {
            lootChestVisual.OpenChest();
        } else
        {
            lootChestVisual.CloseChest();
        }
        
        // Hidden after each release; UILootBox reactivates it for the next step.
        gameObject.SetActive(false);
    }
    
    public void AppearCloseButton()
    {
        isAppearButton = false;
        buttonUI.SetTrigger("Appear");
        buttonText.text = "CLOSE";
    }
}
