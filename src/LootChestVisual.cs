/*
 * The on-screen chest shown after loot is handed over. Enabling it resets its god ray, re-arms
 * opening and activates the loot button. OpenChest starts a coroutine that animates the chest,
 * then after one second passes the stored item to the loot UI and 0.75 seconds later shows the
 * close button. CloseChest hides everything and tells the player controller to finish its recap.
 * SetLootChest must set the item before opening.
 */
using System.Collections;
using UnityEngine;

public class LootChestVisual : MonoBehaviour
{
    
    [Header("Chest")]
    public Animator animator;
    public GodRay godray;
    
        
    public PlayerController playerController;
    private float delayAutoOpening = 10;

    private LootItem lootItem;
    private bool isNew;
    private bool canBeOpen = true;

    private void OnEnable()
    {
        godray.Reset();
        canBeOpen = true;
        animator.SetTrigger("Wait");
        SingletonMB< UIManager >.Instance.UiLootBox.ActivateButton();
    }

    public void SetLootChest(LootItemRef _ref)
    {
        lootItem = _ref.Item;
        isNew = _ref.New;
    }

    public void OpenChest()
    {
        // Repeated taps are ignored until OnEnable re-arms the flag.
        if (!canBeOpen) return;
        
        canBeOpen = false;
        StopAllCoroutines();
        StartCoroutine(OpenChestProcess());
    }
    
    IEnumerator OpenChestProcess()
    {
        // Waits one frame before triggering the open animation.
        yield return null;
        animator.SetTrigger("Open");
        godray.Appear();
        yield return new WaitForSeconds(1f);
        SingletonMB< UIManager >.Instance.UiLootBox.OpenLootBox(lootItem, isNew);
        yield return new WaitForSeconds(0.75f);
        
        SingletonMB< UIManager >.Instance.UiLootBox.CloseButton();
    }

    public void CloseChest()
    {
        Disappear();
    }

    void Disappear()
    {
        animator.SetTrigger("HideNow");
        SingletonMB< UIManager >.Instance.UiLootBox.HideNow();
        
        Reset();
    }

    void Reset()
    {
        gameObject.SetActive(false);
        
        playerController.FinishRecapGameAfterChest();
    }
}
