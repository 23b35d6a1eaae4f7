/*
 * Drives the game's on-screen HUD, which has four upgrade buttons, a money readout, a timing bar,
 * the after-catch recap, offline-earnings and reward popups, and ad and purchase buttons. Update
 * redraws the button labels and money every frame from DataManager prices and values, greying out
 * and disabling anything the player cannot afford. Gameplay code steers the catch flow in order:
 * DoRecap, then HideRecaps and ShowNextRecap per fish, then UpdateReward and ShowRating, then
 * FinishRecap. ShowGroup and HideGroup do every panel fade, and the popups use polling coroutines
 * that end when their CanvasGroup stops being interactable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;
using System;
using System.Globalization;

public class UIManager : SingletonMB<UIManager>
{
    /// <summary>
    /// Rating labels from worst to best. The last entry is used only for an exact perfect, and the
    /// rest are picked by rounding in PerfectRatingAnim.
    /// </summary>
    public string[] Ratings = new string[]{"", "Nice!", "Perfect!!"};
    /// <summary>
    /// One colour per daytime index, picked with the index clamped. ShowNextRecap reads it without
    /// a length check, so it needs at least one entry.
    /// </summary>
    public Color[] DaytimeColors;
    [SerializeField, Space]
    TextMeshProUGUI moneyTextMesh; //Main money text
    [SerializeField]
    CanvasGroup buttonsGroup; //Main buttons CanvasGroup
    [SerializeField]
    Button lineLengthButton, lineStrengthButton, baitButton, idleButton; //Main buttons
    [Header("Perfect")]
    public CanvasGroup PerfectGroup; //Perfect Indicator CanvasGroup
    public RectTransform PerfectBar; //Perfect Bar for getting position and width
    public RectTransform PerfectIndicator; //Perfect Indicator Bar
    public Image.FillMethod PerfectDir; //Filling Direction for Perfect Bar
    public Image.Origin360 PerfectOrigin; //Filling Origin for Perfect Bar
    public TextMeshProUGUI PerfectRating;
    Vector2 indicatorInitialOffset; //Indicator's starting position (for reposition)
    Quaternion indicatorInitialRot; //Indicator's starting rotation (for legibility)
    ParticleSystem perfectRatingParticles; 
    [Header("Recap"), SerializeField]
    FishRecap recapPrefab; //Prefab for each caught fish 
    [SerializeField]
    CanvasGroup recapParent;
    [SerializeField]
    int maxRecaps; //Max count of FishRecaps displayed until instant-displaying
    List<FishRecap> recaps = new List<FishRecap>();
    /// <summary>
    /// Next slot in recaps that ShowNextRecap fills. Slots past the list's end are instantiated on
    /// demand.
    /// </summary>
    int currentRecap = 0; //Index of the current FishRecap
    [SerializeField]
    TextMeshProUGUI rewardMoney;
    [SerializeField]
    TextMeshProUGUI ratingText;
    [SerializeField]
    ParticleSystem[] rarityParticles;
    TextMeshProUGUI lineLengthTextMesh, lineStrengthTextMesh, baitTextMesh, idleTextMesh; //Main buttons' text
    /// <summary>
    /// Button label markup. {0} is the title, {1} is the current value, and Update appends a size
    /// tag and {2} for the price.
    /// </summary>
    const string textTemplate = "<size=250%><sprite=0></size>\n<line-height=70%><color=white><b><cspace=-0.25em>-------------------</cspace></b></color>\n<size=90%>{0}</size>\n<color=white><b><cspace=-0.25em>-------------------</cspace></color>\n<size=110%><cspace=-0.1em>{1}</cspace></size>\n<color=white><cspace=-0.25em>-------------------</cspace></b></color></line-height><line-height=110%>\n<color=white><font=Chunkfive Ex SDF><cspace=0.1em>";
    float priceSize = 100f;
    string currentTemplate = "";
    [SerializeField]
    CanvasGroup collectButtons;
    [SerializeField]
    Button rewardedAdButton;
    [SerializeField]
    public ParticleSystem doubleRewardParticles;
    [Header("Offline Earnings"), SerializeField]
    CanvasGroup offlineEarningsPopup;
    [SerializeField]
    TextMeshProUGUI offlineEarningsText;
    [SerializeField]
    Button doubleOfflineEarnings;
    const string offlineEarningsTemplate = "<size=250%><sprite=0></size><line-height=110%>\n</line-height><line-height=60%><color=white><b><cspace=-0.25em>-------------------</cspace></b></color>\n<size=90%>{0}</size>\n<color=white><b><cspace=-0.25em>-------------------</cspace></color>\n<size=90%><cspace=-0.1em>{1}</cspace></size>\n<color=white><cspace=-0.25em>-------------------</cspace></b></color></line-height><line-height=110%>\n<color=white><font=Chunkfive Ex SDF><cspace=0.1em>";
    Coroutine checkRewardedVidRoutine, offlineEarningsRoutine;
    /// <summary>
    /// One running stop-timer per rarity particle system, indexed like rarityParticles. Initialize
    /// sizes it, so the two lengths match.
    /// </summary>
    Coroutine[] particlePauseRoutines;
    /// <summary>
    /// Set by the double-collect paths before the offline popup closes. It is read once after the
    /// fade to choose the payout.
    /// </summary>
    bool collectDouble = false;
    [Header("Options"), SerializeField]
    GameObject noAdsButton;
    [SerializeField]
    Toggle optionsToggle;
    public UILootBox UiLootBox;
    public UISkins uiSkins;
    /// <summary>
    /// Child text lookups run in Awake so they exist before Start and Update use them.
    /// </summary>
    protected void Awake() {
        GetComponents();
        Initialize();
    }
    private void GetComponents()
    {
        if (lineLengthButton) {
            lineLengthTextMesh = lineLengthButton.GetComponentInChildren<TextMeshProUGUI>();
        }
        if (lineStrengthButton) {
            lineStrengthTextMesh = lineStrengthButton.GetComponentInChildren<TextMeshProUGUI>();
        }
        if (baitButton) {
            baitTextMesh = baitButton.GetComponentInChildren<TextMeshProUGUI>();
        }
        if (idleButton) {
            idleTextMesh = idleButton.GetComponentInChildren<TextMeshProUGUI>();
        }
    }
    /// <summary>
    /// A null rarityParticles gives an empty routine array, so later index math never meets a null
    /// array.
    /// </summary>
    private void Initialize() {
        if (rarityParticles == null) {
            particlePauseRoutines = new Coroutine[0];
        } else {
            particlePauseRoutines = new Coroutine[rarityParticles.Length];
        }
        if (PerfectRating)
        {
            perfectRatingParticles = PerfectRating.GetComponentInChildren<ParticleSystem>();
        }
    }
    /// <summary>
    /// Listeners are wired in Start instead of Awake, so DataManager.Instance is used only once
    /// every Awake has run.
    /// </summary>
    protected void Start() {
        if (lineLengthButton) {
            lineLengthButton.onClick.AddListener(DataManager.Instance.IncrementLength);
        }
        if (lineStrengthButton) {
            lineStrengthButton.onClick.AddListener(DataManager.Instance.IncrementStrength);
        }
        if (baitButton) {
            baitButton.onClick.AddListener(DataManager.Instance.IncrementBait);
        }
        if (idleButton) {
            idleButton.onClick.AddListener(DataManager.Instance.IncrementIdle);
        }
        if (PerfectIndicator) {
            // The indicator's resting position and rotation are captured here. UpdatePerfectBar
            // uses them as the fixed axis or radius, so they must be read before the indicator
            // first moves.
            indicatorInitialOffset = PerfectIndicator.localPosition;
            indicatorInitialRot = PerfectIndicator.rotation;
        }

        RefreshNoAds();
    }
    /// <summary>
    /// Subscribes only while enabled and unsubscribes in OnDisable, so a disabled HUD never gets
    /// daytime callbacks.
    /// </summary>
    void OnEnable() {
        GameManager.Instance.ChangedDaytime += ChangeDaytimeColors;
    }
    void OnDisable() {
        GameManager.Instance.ChangedDaytime -= ChangeDaytimeColors;
    }
    void ChangeDaytimeColors () {
        if (DaytimeColors == null)
            return;
        if (DaytimeColors.Length == 0)
            return;
        // The index is clamped into range. For example, daytime 5 with three colours uses
        // DaytimeColors[2].
        Color selectedDaytimeColor = DaytimeColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeColors.Length - 1)]; //Remember current color

        // Only RGB changes. Each text keeps its current alpha, so fades in progress are not
        // undone.
        moneyTextMesh.color = new Color(selectedDaytimeColor.r, selectedDaytimeColor.g, selectedDaytimeColor.b, moneyTextMesh.alpha);

        PerfectRating.color = new Color(selectedDaytimeColor.r, selectedDaytimeColor.g, selectedDaytimeColor.b, PerfectRating.alpha);
        ratingText.color = new Color(selectedDaytimeColor.r, selectedDaytimeColor.g, selectedDaytimeColor.b, ratingText.alpha);
        rewardMoney.color = new Color(selectedDaytimeColor.r, selectedDaytimeColor.g, selectedDaytimeColor.b, rewardMoney.alpha);
    }
    /// <summary>
    /// Recomputes every button state and label every frame, so prices, money and max state never
    /// need explicit refresh calls.
    /// </summary>
    protected void Update() {
        //Money
        long lengthCost = DataManager.Instance.LineLengthPrice;
        long strengthCost = DataManager.Instance.LineStrengthPrice;
        long baitCost = DataManager.Instance.BaitPrice;
        long idleCost = DataManager.Instance.IdlePrice;
        SetButtonColors(lengthCost, lineLengthButton, lineLengthTextMesh);
        SetButtonColors(strengthCost, lineStrengthButton, lineStrengthTextMesh);
        SetButtonColors(baitCost, baitButton, baitTextMesh);
        SetButtonColors(idleCost, idleButton, idleTextMesh);
        //Line Length
        if (-DataManager.Instance.LineLengthValue <= GameManager.Instance.MaxDepth) {
            lineLengthButton.interactable = false;
        }
        // Grouping with spaces, so 1234567 shows as "$1 234 567".
        NumberFormatInfo numberFormat = new NumberFormatInfo();
        numberFormat.NumberGroupSeparator = " ";
        moneyTextMesh.text = "$" + DataManager.Instance.MoneyToShow.ToString("N0", numberFormat);
        if (lineLengthTextMesh) {
            // Price font size shrinks with digit count. 3 or fewer digits gives 110%, 10 or more
            // gives 65%, and 6 digits gives InverseLerp 3/7, about 0.43, so about 90.7%.
            priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3, 10, (""+lengthCost).Length)); //Scale price text size to fit button
            currentTemplate = textTemplate + "<size=" + priceSize.ToString() + "%>{2}";
            // At max, the value shows the depth limit and the price slot reads "MAX" instead of a
            // cost.
            if (-DataManager.Instance.LineLengthValue <= GameManager.Instance.MaxDepth) {
                lineLengthTextMesh.text = string.Format(currentTemplate, "LENGTH", Mathf.Abs(GameManager.Instance.MaxDepth).ToString() + "m", "MAX");
            } else {
                lineLengthTextMesh.text = string.Format(currentTemplate, "LENGTH", DataManager.Instance.LineLengthValue.ToString() + "m", "$" + lengthCost.ToString("N0", numberFormat));
            }
        }
        //Line Strength
        if (lineStrengthTextMesh) {
            priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3, 10, (""+strengthCost).Length)); //Scale price text size to fit button
            currentTemplate = textTemplate + "<size=" + priceSize.ToString() + "%>{2}";
            lineStrengthTextMesh.text = string.Format(currentTemplate, "STRENGTH", DataManager.Instance.LineStrengthValue.ToString() + " Fish", "$" + strengthCost.ToString("N0", numberFormat));
        }
        if (baitTextMesh) {
            priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3, 10, (""+baitCost).Length));
            currentTemplate = textTemplate + "<size=" + priceSize.ToString() + "%>{2}";
            baitTextMesh.text = string.Format(currentTemplate, "BAIT", DataManager.Instance.BaitOwned, "$" + baitCost.ToString("N0", numberFormat));
        }
        if (idleTextMesh) {
            priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3, 10, (""+idleCost).Length));
            // The offline button uses the other template with different line heights, and its
            // value is shortened by FormatNumber, for example "+$1.23M/min".
            currentTemplate = offlineEarningsTemplate + "<size=" + priceSize.ToString() + "%>{2}";
            idleTextMesh.text = string.Format(currentTemplate, "OFFLINE EARNINGS", "+$" + FormatNumber(DataManager.Instance.IdleValue) + "/min", "$" + idleCost.ToString("N0", numberFormat));
        }
    }
    //Update Perfect Bar's indicator
    public void UpdatePerfectBar(float perfectCycleValue) {
        if (!PerfectBar || !PerfectIndicator)
            return;
        
        switch(PerfectDir) {
            case Image.FillMethod.Horizontal:
                //If value is -0.5, bar goes right to left
                if (PerfectOrigin == Image.Origin360.Right || PerfectOrigin == Image.Origin360.Bottom) {
                    // Starts at the bar's left edge. Value 0 sits on rect.min.x, value 1 on
                    // rect.max.x, and 0.5 in the middle. Y stays at the resting offset.
                    PerfectIndicator.localPosition = new Vector2(PerfectBar.rect.min.x + PerfectBar.rect.width * perfectCycleValue, indicatorInitialOffset.y);
                } else {
                    // For other origins the slide is mirrored, beginning at the right edge.
                    PerfectIndicator.localPosition = new Vector2(PerfectBar.rect.max.x - PerfectBar.rect.width * perfectCycleValue, indicatorInitialOffset.y);
                }
                break;
            case Image.FillMethod.Vertical:
                //If value is -0.5, bar goes up to down
                if (PerfectOrigin == Image.Origin360.Left || PerfectOrigin == Image.Origin360.Top) {
                    PerfectIndicator.localPosition = new Vector2(indicatorInitialOffset.x, PerfectBar.rect.min.y + PerfectBar.rect.height * perfectCycleValue);
                } else {
                    PerfectIndicator.localPosition = new Vector2(indicatorInitialOffset.x, PerfectBar.rect.max.y - PerfectBar.rect.height * perfectCycleValue);
                }
                break;
            case Image.FillMethod.Radial90:
                //For legibility, we don't let perfectCycleValue to rotate the bar 180 degrees to avoid text being upside-down
                PerfectIndicator.localPosition = new Vector2(Mathf.Cos((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + (Mathf.PI/2) * perfectCycleValue), Mathf.Sin((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + (Mathf.PI/2) * perfectCycleValue)) * indicatorInitialOffset.magnitude;
                // LookRotation points the indicator's up axis at the bar centre, and the resting
                // rotation is then applied on top.
                PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
                break;
            case Image.FillMethod.Radial180:
                // Same as the quarter-arc case but the value spans half a turn.
                PerfectIndicator.localPosition = new Vector2(Mathf.Cos((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + Mathf.PI * perfectCycleValue), Mathf.Sin((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + Mathf.PI * perfectCycleValue)) * indicatorInitialOffset.magnitude;
                PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
                break;
            case Image.FillMethod.Radial360: {
                // Full-turn span. With origin index 0, value 0.25 gives angle 0, so the indicator
                // sits at (radius, 0).
                PerfectIndicator.localPosition = new Vector2(Mathf.Cos((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + (Mathf.PI * 2) * perfectCycleValue), Mathf.Sin((-(Mathf.PI/2)) + ((Mathf.PI/2) * (int)PerfectOrigin) + (Mathf.PI * 2) * perfectCycleValue)) * indicatorInitialOffset.magnitude;
                PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
                break; }
        }
    }
    //Set buttons' colors and interactable state according to money
    void SetButtonColors(long price, Button button, TextMeshProUGUI textMesh) {
        if (!button)
            return;
        bool purchasable = DataManager.Instance.Money >= price;
        button.interactable = purchasable;
        Color c = button.image.color;
        c.a = purchasable ? 1f : 0.7f;
        button.image.color = c;
        c = textMesh.color;
        c.a = purchasable ? 1f : 0.7f;
        textMesh.color = c;
    }
    //Identic functions to hide and show a CanvasGroup
    void HideGroup(CanvasGroup group, float t) {
        group.interactable = false;
        group.blocksRaycasts = false;
        group.DOKill();
        group.alpha = 1f;
        group.DOFade(0f, t);
    }
    void ShowGroup(CanvasGroup group, float t) {
        group.interactable = true;
        group.blocksRaycasts = true;
        group.DOKill();
        group.alpha = 0f;
        group.DOFade(1f, t);
    }
    public void ShowPerfectBar(float t = 0.3f) {
        if (!PerfectGroup)
            return;
        // Shows only when nearly invisible, so repeated calls during play do not restart the
        // fade-in from zero.
        if (PerfectGroup.alpha < 0.05f)
            ShowGroup(PerfectGroup, t);
    }
    public void HidePerfectBar(float t = 0.3f) {
        if (!PerfectGroup)
            return;
        if (PerfectGroup.alpha > 0.0f)
            HideGroup(PerfectGroup, t);
        if (PerfectRating)
            PerfectRating.alpha = 0f;
    }
    public void HideMain(float t) {
        if (buttonsGroup.alpha > 0f)
            HideGroup(buttonsGroup, t);
        if (optionsToggle) {
            optionsToggle.isOn = false;
        }
    }
    /// <summary>
    /// Main buttons fade out only if visible. The recap panel always fades in from zero.
    /// </summary>
    public void DoRecap(float time) {
        if (!buttonsGroup)
            return;
        
        if (buttonsGroup.alpha > 0.0f)
            HideGroup(buttonsGroup, time);
        
        if (!recapParent)
            return;
        
        ShowGroup(recapParent, time);
    }
    /// <summary>
    /// Reverse of DoRecap, except the main buttons fade in whether or not they were already
    /// visible.
    /// </summary>
    public void FinishRecap(float time) {
        if (!buttonsGroup)
            return;
        
        ShowGroup(buttonsGroup, time);
        
        if (!recapParent)
            return;
        
        HideGroup(recapParent, time);
    }
    //Hide all FishRecaps
    public void HideRecaps() {
        currentRecap = 0;
        
        if (rewardMoney) {
            rewardMoney.text = "+$0";
            rewardMoney.gameObject.SetActive(false);
        }
        if (ratingText) {
            ratingText.text = "";
            ratingText.gameObject.SetActive(false);
        }

        if (recaps.Count == 0)
            return;
        
        for(int i = 0; i < recaps.Count; i++) {
            recaps[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Fills the slot at currentRecap, creating it when the list is too short. It then advances and
    /// wraps at maxRecaps.
    /// </summary>
    public void ShowNextRecap(Sprite fish, int fishCount, bool instant, int fishRarity = 0) {
        if (recaps.Count <= currentRecap) {
            recaps.Add(Instantiate(recapPrefab, recapParent.transform, true));
            recaps[recaps.Count - 1].transform.localScale = Vector3.one;
        }
        if (fishRarity > 0 && rarityParticles != null) {
            MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
            if (rarityParticles.Length > 0) {
                // Rarity is 1-based and clamped to the last system. With two systems, rarity 3
                // uses index min(2,1) = 1.
                if (particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)] != null) {
                    // Any earlier stop-timer for this system is cancelled, so it cannot stop the
                    // burst that is about to start.
                    StopCoroutine(particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)]);
                }
                particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)] = StartCoroutine(playParticles(Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)));
            }
        }
        recaps[currentRecap].FishQuantity.color = DaytimeColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeColors.Length - 1)];
        recaps[currentRecap].Show(fish, fishCount, instant, fishRarity);
        currentRecap ++;
        if (currentRecap >= maxRecaps)
            currentRecap = 0;
    }
    /// <summary>
    /// Plays a rarity burst for half of the recap prefab's animation duration, then stops it.
    /// </summary>
    IEnumerator playParticles(int index) {
        if (rarityParticles[index]) {
            rarityParticles[index].Play();
            yield return new WaitForSeconds(recapPrefab.AnimationDuration / 2);
            rarityParticles[index].Stop();
        }
    }
    /// <summary>
    /// The plain path sets the text and punches its scale. The doubled path does the same inside a
    /// coroutine that also runs the double-reward particles for 0.5 s.
    /// </summary>
    public void UpdateReward(int amt, bool doubled = false) {
        if (!rewardMoney)
            return;
        rewardMoney.gameObject.SetActive(true);
        if (!doubled) {
            rewardMoney.text = "+$" + amt.ToString();
            rewardMoney.transform.DOKill();
            // Scale is reset after DOKill, so a punch cut off mid-animation does not leave the
            // text at a distorted size.
            rewardMoney.transform.localScale = Vector3.one;
            rewardMoney.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2);
        } else {
            StartCoroutine(updateDoubledReward(amt));
        }
    }
    IEnumerator updateDoubledReward(int amt) {
        rewardMoney.text = "+$" + amt.ToString();
        rewardMoney.transform.DOKill();
        rewardMoney.transform.localScale = Vector3.one;
        rewardMoney.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2);
        if (doubleRewardParticles) {
            doubleRewardParticles.Play();
        }
        yield return new WaitForSeconds(0.5f);
        if (doubleRewardParticles) {
            doubleRewardParticles.Stop();
        }
    }
    public void ShowRating() {
        ratingText.text = "Nice Fishing!";
        ratingText.gameObject.SetActive(true);
        ratingText.transform.DOKill();
        ratingText.transform.localScale = Vector3.one;
        ratingText.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2);
    }
    //Enable and animate PerfectRating. Returns the tween so caller can synchronize on finish.
    public Tween PerfectRatingAnim(float perfectValue) {
        //Set message and play particles relative to how close to 1f (perfect) was raised the finish value
        if (Mathf.Approximately(perfectValue, 1f)) {
            PerfectRating.text = Ratings[Ratings.Length-1];
            MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactHeavy);
        }
        else if (Ratings.Length >= 2) {
            PerfectRating.text = Ratings[Mathf.Clamp(Mathf.RoundToInt((Ratings.Length-1) * perfectValue), 0, Ratings.Length-2)];
        }
        else {
            PerfectRating.text = Ratings[0];
        }

        // Particles play only for values above 0.5, not at exactly 0.5.
        if (perfectValue > 0.5f && perfectRatingParticles)
            perfectRatingParticles.Play();
        
        PerfectRating.alpha = 1f;
        // The punch tween is returned, so the caller can wait for it to finish.
        return PerfectRating.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2);
    }
    //Show popup "Offline Earnings"
    public void ShowOfflineEarnings() {
        // A non-null routine means the popup is already open, so a second call does nothing.
        if (offlineEarningsRoutine != null) {
            return;
        }
        offlineEarningsRoutine = StartCoroutine(OfflineEarningsPopup());
    }
    IEnumerator OfflineEarningsPopup() {
        if (!offlineEarningsPopup)
            yield break;
        // Main buttons are locked while the popup is up and unlocked only after it has faded out.
        buttonsGroup.interactable = false;
        collectDouble = false;
        offlineEarningsPopup.gameObject.SetActive(true);
        if (offlineEarningsPopup.alpha < 1f)
            offlineEarningsPopup.DOFade(1f, 0.3f);
        offlineEarningsPopup.interactable = true;
        // The popup stays open until something sets its interactable to false. Until then the
        // amount and the double button's availability are refreshed every frame.
        while(offlineEarningsPopup.interactable) {
            offlineEarningsText.text = "+$" + DataManager.Instance.GetOfflineEarnings();
            if (doubleOfflineEarnings) {
                if (GameManager.NoAdVersion) {
                    doubleOfflineEarnings.gameObject.SetActive(false);
                } else {
                    // In the editor the double button is always enabled, matching
                    // CollectDoubleOffline granting the bonus there without an ad.
                    doubleOfflineEarnings.interactable = DalmevanSauce.IsRewardedVideoAvailable() || Application.isEditor;
                }
            }
            yield return null;
        }
        yield return offlineEarningsPopup.DOFade(0f, 0.3f).WaitForCompletion();
        buttonsGroup.interactable = true;
        offlineEarningsPopup.gameObject.SetActive(false);
        if (collectDouble) {
            // The payout reads GetOfflineEarnings here, and SaveTime is called afterwards.
            DataManager.Instance.IncrementMoney(DataManager.Instance.GetOfflineEarnings() * 2);
        } else {
            DataManager.Instance.IncrementMoney(DataManager.Instance.GetOfflineEarnings());
        }
        
        DataManager.Instance.SaveTime();
        // Cleared last, so ShowOfflineEarnings can open the popup again.
        offlineEarningsRoutine = null;
    }
    /// <summary>
    /// In the editor or ad-free version the double is granted at once. Otherwise the rewarded-video
    /// result decides through OnFinishedRewardedAd.
    /// </summary>
    public void CollectDoubleOffline() {
        if (Application.isEditor || GameManager.NoAdVersion) {
            collectDouble = true;
            offlineEarningsPopup.interactable = false;
            return;
        }
        DalmevanSauce.ShowRewardedVideo(OnFinishedRewardedAd);
    }

    /// <summary>
    /// The popup closes whatever the result, but only a fully watched ad sets the doubled payout.
    /// </summary>
    void OnFinishedRewardedAd(bool watchedAll) {
        if (watchedAll) {
            collectDouble = true;
        } else {
            collectDouble = false;
        }
        offlineEarningsPopup.interactable = false;
    }
    public void ShowCollectButtons(float time) {
        if (!collectButtons)
            return;
        ShowGroup(collectButtons, time);
        if (rewardedAdButton) {
            // ShowGroup has just set collectButtons.interactable, so the polling loop starts.
            // HideGroup clears it, which also ends the loop.
            checkRewardedVidRoutine = StartCoroutine(CheckForRewardedVid());
        }
        if (!GameManager.NoAdVersion) {
            DalmevanSauce.ShowCrossPromo(null, null);
        }
    }
    public void HideCollectButtons(float time) {
        if (!collectButtons)
            return;
        HideGroup(collectButtons, time);
        StopCoroutine(checkRewardedVidRoutine);
        if (!GameManager.NoAdVersion) {
            DalmevanSauce.HideCrossPromo();
        }
    }
    IEnumerator CheckForRewardedVid() {
        // Each frame the rewarded button is hidden in the ad-free version, or otherwise shown and
        // enabled only while a video is available.
        while (collectButtons.interactable) {
            if (GameManager.NoAdVersion) {
                rewardedAdButton.gameObject.SetActive(false);
            } else {
                rewardedAdButton.gameObject.SetActive(true);
                rewardedAdButton.interactable = DalmevanSauce.IsRewardedVideoAvailable();
            }
            yield return null;
        }
    }
    public void BuyNoAds() {
        if (GameManager.NoAdVersion) {
            return;
        }

        SingletonMB<PurchaseDelegate>.Instance.Purchase("io.dalmevan.fishmaster.noads");
    }
    public void RestorePurchases() {
        if (GameManager.NoAdVersion) {
            return;
        }

        DalmevanSauce.RestorePurchases();
    }
    public void RefreshNoAds() {
        if (!GameManager.NoAdVersion) {
            return;
        }
    }
    public void ShowGDPR() {
        if (GameManager.NoAdVersion) {
            return;
        }

        DalmevanSauce.ShowGDPRSettings(null);
    }

    //Format a large number to acronym ie. 10000000 -> 10M
    static string FormatNumber( long num ) {
        if ( num >= 100000000L )
            return (num / 1000000D).ToString( "0.#M" ); // 123M
        if ( num >= 1000000L)
            return (num / 1000000D).ToString( "0.##M" ); //1.23M
        if ( num >= 100000L )
            return (num / 1000D).ToString( "0.#k" ); // 123k
        if ( num >= 10000L )
            return (num / 1000D).ToString( "0.##k" ); // 12.3k
        
        return num.ToString( "#,0" ); // 0 - 9999
    }
}
