/*
 * Swaps sprites on surface scenery whenever GameManager raises ChangedDaytime. The controller
 * relays the event to each EnvElement, which shows the sprite for the current daytime or hides its
 * renderer's object when that entry is empty. The subscription lasts only while the component is
 * enabled.
 */
using UnityEngine;

public class SurfaceBackgroundController : MonoBehaviour
{
    public EnvElement[] VisualElements;

    private void OnEnable()
    {
        GameManager.Instance.ChangedDaytime += UpdateDayTime;
    }

    private void OnDisable()
    {
        GameManager.Instance.ChangedDaytime -= UpdateDayTime;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateDayTime()
    {
        if (VisualElements == null)
            return;

        if (VisualElements.Length == 0)
            return;

        for (int i = 0; i < VisualElements.Length; i++)
        {
            VisualElements[i].ChangeSprite();
        }
    }
}

[System.Serializable]
public class EnvElement
{
    public SpriteRenderer SpriteObject;
    public Sprite[] DaytimeSprites;
    private int clampedDaytime;

    public void ChangeSprite()
    {
        if (!GameManager.Instance)
            return;
        // Daytime indices past the end of the array reuse the last sprite.
        clampedDaytime = Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeSprites.Length - 1);
        // An unassigned entry hides the object for that time of day instead of keeping the
        // previous sprite.
        if (DaytimeSprites[clampedDaytime])
        {
            SpriteObject.gameObject.SetActive(true);
            SpriteObject.sprite = DaytimeSprites[clampedDaytime];
        }
        else
        {
            SpriteObject.gameObject.SetActive(false);
        }
    }
}
