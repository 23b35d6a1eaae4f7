/*
 * Edits one DataManager value from a debug row: Initialize picks the value, shows its label and
 * current number, and SetValue parses typed text and passes it to DataManager.Set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMDataModifier : MonoBehaviour
{
    public TextMeshProUGUI ParamName;
    public InputField ValueField;

    public enum ControlledParam { Length, Strength, Offline, Cash }

    private ControlledParam controlledParam;
    private long tmpValue;

    public void Initialize(ControlledParam cp)
    {
        controlledParam = cp;

        // Each case reads a starting value from DataManager: Money for Cash, or the matching
        // public level field for the other three.
        switch (cp)
        {
            case ControlledParam.Cash:
                ParamName.text = "Money";
                tmpValue = DataManager.Instance.Money;
                break;
            case ControlledParam.Length:
                ParamName.text = "Length";
                tmpValue = DataManager.Instance.LengthLevel;
                break;
            case ControlledParam.Strength:
                ParamName.text = "Strength";
                tmpValue = DataManager.Instance.StrengthLevel;
                break;
            case ControlledParam.Offline:
                ParamName.text = "Offline";
                tmpValue = DataManager.Instance.EarningsLevel;
                break;
            default:
                break;
        }

        ValueField.text = tmpValue.ToString();
    }

    public void Reset()
    {
        // Re-reads the value for the same parameter, discarding any text typed since.
        Initialize(controlledParam);
    }

    public void SetValue(string v)
    {
        // Text that is not a whole number, such as "12a", returns here, so nothing is sent to
        // DataManager.
        if (!long.TryParse(v, out tmpValue))
        {
            return;
        }

        DataManager.Instance.Set(controlledParam, tmpValue);
    }
}
