/*
 * Pairs a labeled UI Toggle with a Value property that only SetValue changes; Init sets the label
 * and toggle state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMToggle : MonoBehaviour
{
    public bool Value { get; private set; }
    public Toggle UIToggle;
    public TextMeshProUGUI Label;

    public void Init(string name, bool v)
    {
        Label.text = name;
        UIToggle.isOn = v;
    }

    public void SetValue(bool v)
    {
        Value = v;
    }
}
