/*
 * Holds a singleton popup that hides itself on wake and shows a description string in its text
 * field when one is assigned.
 */
using TMPro;

public class InfoView : SingletonMB<InfoView>
{
    public TextMeshProUGUI PopupText;

    protected override void AwakeSpecific()
    {
        base.AwakeSpecific();
        SetActive(false);
    }

    void Start()
    {

    }

    void Update()
    {

    }
    
    public void SetDescription(string description)
    {
        if(PopupText)
            PopupText.text = description;
    }
}
