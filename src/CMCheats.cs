/*
 * Builds a cheat menu, but only when GameManager reports the CM version. It creates data modifiers
 * for cash, length, strength and offline, one sprite controller per assigned sprite, and one color
 * control per sea color. The lists keep the created controls so the reset methods can reach them.
 * Each frame, Update copies the sea color controls' values back into the sea background, matched
 * by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CMCheats : MonoBehaviour
{
    public TextMeshProUGUI TitlePrefab;
    public RectTransform MenuParent;

    [Header("Data")]
    public CMDataModifier DataModifierPrefab;

    [Header("Visuals")]
    public SpriteRenderer[] ControlledSprites;
    public CMSpriteController SpriteControllerPrefab;
    public CMColor ColorControlPrefab;
    public SeaBackgroundController SeaObject;

    private List<CMSpriteController> sprites = new List<CMSpriteController>();
    private List<CMDataModifier> datas = new List<CMDataModifier>();
    private List<CMColor> seaColors = new List<CMColor>();

    private void Start()
    {
        if(!GameManager.Instance.CMVersion) return;

        // An empty or missing ControlledSprites array stops the whole menu, data section included,
        // not just the sprite part.
        if (ControlledSprites == null) return;
        if (ControlledSprites.Length == 0) return;

        if (!MenuParent || !SpriteControllerPrefab) return;

        CMSpriteController spriteController = null;
        CMDataModifier dataController = null;
        CMColor colorController = null;

        // Datas
        TextMeshProUGUI title = Instantiate(TitlePrefab, MenuParent);
        title.text = "---Data---";

        dataController = Instantiate(DataModifierPrefab, MenuParent);
        dataController.Initialize(CMDataModifier.ControlledParam.Cash);
        datas.Add(dataController);

        dataController = Instantiate(DataModifierPrefab, MenuParent);
        dataController.Initialize(CMDataModifier.ControlledParam.Length);
        datas.Add(dataController);

        dataController = Instantiate(DataModifierPrefab, MenuParent);
        dataController.Initialize(CMDataModifier.ControlledParam.Strength);
        datas.Add(dataController);

        dataController = Instantiate(DataModifierPrefab, MenuParent);
        dataController.Initialize(CMDataModifier.ControlledParam.Offline);
        datas.Add(dataController);

        // Main scene
        title = Instantiate(TitlePrefab, MenuParent);
        title.text = "---Main scene---";
        for (int i = 0; i < ControlledSprites.Length; i++)
        {
            // Empty slots in ControlledSprites are skipped, so sprites may hold fewer controllers
            // than the array has entries.
            if (ControlledSprites[i])
            {
                spriteController = Instantiate(SpriteControllerPrefab, MenuParent);
                spriteController.Init(ControlledSprites[i]);
                sprites.Add(spriteController);
            }
        }

        // Undersea
        title = Instantiate(TitlePrefab, MenuParent);
        title.text = "---Undersea---";
        // Controls are created in colorArray order, which is what lets Update pair seaColors[i]
        // with colorArray[i].
        for (int i = 0; i < SeaObject.colorArray.Length; i++)
        {
            colorController = Instantiate(ColorControlPrefab, MenuParent);
            colorController.Init("Sea color " + i, SeaObject.colorArray[i].CurrentColor);

            seaColors.Add(colorController);
        }
    } 

    private void Update()
    {
        if (!GameManager.Instance.CMVersion) return;

        for (int i = 0; i < seaColors.Count; i++)
        {
            // The value is pushed every frame, so an edit in a color control shows on the sea
            // right away.
            SeaObject.colorArray[i].ForceColor(seaColors[i].Value);
        }
    }

    public void Open()
    {
        if (!GameManager.Instance.CMVersion) return;

        // The menu panel is expected as the first child; opening only activates it.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void ResetColors()
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].ResetSpriteColor();
        }
        for (int i = 0; i < seaColors.Count; i++)
        {
            seaColors[i].ResetColor();
        }
    }

    public void ResetData()
    {
        // Stored cheat data is reset through DataManager before each modifier's own Reset is
        // called.
        DataManager.Instance.ResetCheatsData();
        for (int i = 0; i < datas.Count; i++)
        {
            datas[i].Reset();
        }
    }
}
