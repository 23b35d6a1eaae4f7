/*
 * Edits one color as hex text with a live preview. Init records the starting color as the default,
 * UpdateColor accepts parsed input, and ResetColor returns to the default through the same path.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CMColor : MonoBehaviour
{
    public TextMeshProUGUI Label;
    public InputField ColorField;
    public Image ColorPreview;

    private Color defaultColor;

    public Color Value {get; private set;}

    private Color tmp;
    
    public void Init(string name, Color value)
    {
        ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(value);
        Label.text = name;
        ColorPreview.color = value;
        defaultColor = value;
        tmp = defaultColor;

        Value = value;
    }

    public void UpdateColor(string newValue)
    {
        // Valid input is rewritten in full #RRGGBBAA form, so "#F00" becomes "#FF0000FF"; invalid
        // input puts back the text for the current Value.
        if (ColorUtility.TryParseHtmlString(newValue, out tmp))
        {
            Value = tmp;

            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(Value);
        }
        else
        {
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(Value);
        }
    }

    private void Update()
    {
        if (ColorPreview) ColorPreview.color = Value;
    }

    public void ResetColor()
    {
        UpdateColor("#" + ColorUtility.ToHtmlStringRGBA(defaultColor));
    }
}
