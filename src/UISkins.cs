/*
 * Shows the new-skin notice when one is assigned; with none set, unlocking does nothing.
 */
using UnityEngine;

public class UISkins : MonoBehaviour
{
    public GameObject NewSkinNotice;

    public void UnlockNewSkin()
    {
        if (NewSkinNotice)
            NewSkinNotice.SetActive(true);
    }
}
