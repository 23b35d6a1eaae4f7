/*
 * Binds a row of editor widgets to one SpriteRenderer. Init copies its name, visibility and color
 * into the widgets, the toggle and field callbacks write changes back, and Update keeps the
 * preview image's color in step with the renderer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMSpriteController : MonoBehaviour
{
    public SpriteRenderer SR { get; private set; }

    public TextMeshProUGUI NameLabel;
    public Toggle EnabledToggle;
    public Toggle SilhouetteToggle;
    public InputField ColorField;
    public Image ColorPreview;
    public Material UISilhouetteMat;
    public Material SilhouetteMat;
    public Material DefaultMat;

    private Color tmp;
    private Color defaultColor;

    public void Init(SpriteRenderer sr)
    {
        SR = sr;

        ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        NameLabel.text = SR.name;
        EnabledToggle.isOn = SR.enabled;
        SilhouetteToggle.isOn = false;
        ColorPreview.color = SR.color;
        ColorPreview.sprite = SR.sprite;

        // Kept so ResetSpriteColor can restore the color the sprite had when it was bound.
        defaultColor = SR.color;
        tmp = defaultColor;
    }

    public void SetEnabled(bool value)
    {
        SR.enabled = value;
    }

    public void SetSilhouette(bool value)
    {
        SR.material = value ? SilhouetteMat : DefaultMat;
        // A null material makes the preview Image fall back to the default UI material.
        ColorPreview.material = value ? UISilhouetteMat : null;
    }

    public void UpdateColor(string newValue)
    {
        // On success the field is rewritten in full RGBA form, so "#F00" becomes "#FF0000FF"; on
        // failure the field reverts to the current color's text.
        if (ColorUtility.TryParseHtmlString(newValue, out tmp))
        {
            SR.color = tmp;
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        }
        else
        {
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        }
    }

    private void Update()
    {
        if (ColorPreview)
        {
            ColorPreview.color = SR.color;
        }
    }

    public void ResetSpriteColor()
    {
        SilhouetteToggle.isOn = false;
        UpdateColor("#" + ColorUtility.ToHtmlStringRGBA(defaultColor));
    }
}
