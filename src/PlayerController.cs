/*
 * Drives one fishing round as a state machine. In None it waits for a tap, optionally running an
 * oscillating timing meter. Diving tweens the hook down; in Fishing the player steers sideways
 * while it drifts up and hooks fish and chests on contact. Rising tweens it back to the origin,
 * and Recap tallies rewards in a coroutine. Update reads the mouse and sets newPositionX, which
 * FixedUpdate applies through the rigidbody with the rise step. The recap runs RecapGame, then an
 * optional chest expansion that leads to FinishRecapGameAfterChest, then FinishRecapGame, which
 * waits on CollectNormal or CollectDouble before paying out and returning to None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Dalmevan;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// None is idle and ready to dive; a round moves through the remaining states in the order
    /// listed.
    /// </summary>
    public enum PlayerState { None, Diving, Fishing, Rising, Recap }
    /// <summary>
    /// Set once in Start from an A/B test check; when false PerfectValue stays 0, so the dive gets
    /// no extra depth and never counts as perfect.
    /// </summary>
    public bool UsePerfect { get; private set; }


    #region Variables

    #region Designer

    #region Diving

    [Header("Diving")]
    [SerializeField] private float diveDuration = default;
    [SerializeField] private Ease diveEase = default;
    /// <summary>
    /// Used instead of diveEase only when PerfectValue is approximately 1.
    /// </summary>
    [SerializeField] private Ease perfectDiveEase = default;
    #endregion

    #region Fishing
    [Header("Fishing")]
    [SerializeField] float fishingVerticalSpeed = default;

    /// <summary>
    /// Converts pointer pixels dragged into world units moved sideways.
    /// </summary>
    [SerializeField] private float fishingHorizontalSpeed = default;

    /// <summary>
    /// Seconds for currentRiseSpeed to ramp from its current value up to fishingVerticalSpeed.
    /// </summary>
    [SerializeField] private float startFishingDuration = default;

    [SerializeField] private Ease startFishingEase = default;

    #endregion

    #region Rising
    [Header("Rising")]
    [SerializeField] private float riseDuration = default;
    [SerializeField] private Ease riseEase = default;
    /// <summary>
    /// When true, RecapGame shows one recap per run of equal-reward fish with a count, instead of
    /// one recap per fish.
    /// </summary>
    [SerializeField] private bool groupRecaps = default;
    #endregion

    #region Visuals
    public ParticleSystem DiveBubbles;
    /// <summary>
    /// Emission module of DiveBubbles, scaled on each dive from perfectInitialEmission up to ten
    /// times it by PerfectValue.
    /// </summary>
    private ParticleSystem.EmissionModule perfectEmission;
    private float perfectInitialEmission;

    public ParticleSystem PerfectParticles;

    #endregion
    
    #region Objects
    [Header("Objects")]
    [SerializeField] Animator playerGraphicsAnimator = default;
    [SerializeField] private SpriteRenderer waterWaveSpriteRenderer = default;
    [SerializeField] private TextMeshPro strengthTextMesh = default;
    [SerializeField] private TextMeshPro depthTextMesh = default;
    [SerializeField] public UIManager incrementalMenu = default;
    #endregion

    #region Values

    [Header("Values")]
    [Header("Perfect")]
    public float CycleDuration = 1;
    /// <summary>
    /// World units added below the normal target depth, scaled by PerfectValue; e.g. PerfectValue
    /// 0.5 adds 5.
    /// </summary>
    public float AdditionalDepth = 10;
    /// <summary>
    /// Maps the absolute cycle position to PerfectValue, which then weights depth, bubbles and the
    /// perfect effects.
    /// </summary>
    public AnimationCurve PerfectValueCurve = AnimationCurve.Linear(0, 0, 1, 1);
    
    public AnimationCurve PerfectCycleAnimation = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Per-fish recap time is recapDuration divided by the fish count, or recapDuration per group
    /// when grouping; each hooked fish's Caught receives ten times this.
    /// </summary>
    [SerializeField] float recapDuration = 1.0f;

    /// <summary>
    /// Seconds the rating stays up before chests or collection continue, unless a click skips it.
    /// </summary>
    [SerializeField] float ratingDuration = 1.5f;
    
    #endregion

    #region Events

    /// <summary>
    /// Raised once the reward has been added to money at the end of FinishRecapGame.
    /// </summary>
    public Action FishCaught;

    #endregion

    #endregion

    #region Private

    /// <summary>
    /// Hide the inherited Component properties with references cached in GetComponents.
    /// </summary>
    private new Transform transform;
    private new Rigidbody2D rigidbody;
    private new CircleCollider2D collider;

    /// <summary>
    /// NaN means no drag is in progress; SetHorizontalPosition skips movement on the first frame
    /// after NaN, so a fresh press does not jump the hook.
    /// </summary>
    private float previousMousePositionX;
    /// <summary>
    /// Target x for FixedUpdate; NaN leaves x at the rigidbody's current position.
    /// </summary>
    private float newPositionX;
    /// <summary>
    /// Tweened up after each dive and reset to 0 when a rise completes.
    /// </summary>
    private float currentRiseSpeed;

    private List<Fish> hookedFishList;
    private List<LootChest> hookedChests = new List<LootChest>();

    private float lastBuoyantForce;
    private float lastFixedDeltaTime;

    /// <summary>
    /// Blocks NextStep from starting a dive between Dive and the end of FinishRecapGame.
    /// </summary>
    private bool canDive;
    /// <summary>
    /// Unscaled seconds the perfect meter has run since PrepareDive reset it.
    /// </summary>
    private float perfectTimer;

    /// <summary>
    /// Polled by FinishRecapGame and set by CollectNormal, CollectDouble or the rewarded video
    /// callback.
    /// </summary>
    private CollectingStatus currentCollecting;
    /// <summary>
    /// True while the interstitial plays; cleared by OnFinishedInterstitial.
    /// </summary>
    private bool watchingVid;
    /// <summary>
    /// Running total for the round, built from fish rewards, chest scores and the optional
    /// doubling.
    /// </summary>
    private int reward;

    #endregion

    #endregion
    
    #region Properties

    /// <summary>
    /// Targets passed to each hooked chest's MoveToBoat when the rise completes.
    /// </summary>
    public Transform ChestAnimHigh;
    public Transform ChestAnimEnd;
    
    public PlayerState state { get; private set; }
    
    #endregion

    #region Perfect

    public float PerfectCyclePos { get; private set; }
    public float PerfectValue { get; private set; }

    #endregion

    #region Protected, Private, And Internal Methods

    #region Awake

    protected void Awake()
    {
        // Components are cached before Initialize so every later method can use them.
        GetComponents();
        Initialize();
    }

    private void GetComponents()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        collider = GetComponent<CircleCollider2D>();

        // Emission is read only if bubbles are assigned; Dive checks the same condition before
        // writing it.
        if (DiveBubbles)
        {
            perfectEmission = DiveBubbles.emission;
            perfectInitialEmission = perfectEmission.rateOverDistanceMultiplier;
        }
    }

    private void Initialize()
    {
        ResetSavedPosition();
        state = PlayerState.None;
        hookedFishList = new List<Fish>();
        canDive = true;
    }

    private void ResetSavedPosition()
    {
        previousMousePositionX = float.NaN;
        newPositionX = float.NaN;
    }
    #endregion

    #region Start

    protected void Start()
    {
        HookEvents();

        // Must be set before the branch below chooses between hiding the bar and PrepareDive.
        UsePerfect = Dalmevan.ABTestUtility.CheckABTest("Perfect");

        if (depthTextMesh) 
            depthTextMesh.alpha = 0;

        // Pins the strength label 0.32 units inside the right camera edge, keeping its y and z.
        if (strengthTextMesh)
            strengthTextMesh.transform.position = new Vector3(GameManager.Instance.CameraExtentX - 0.32f,
                strengthTextMesh.transform.position.y,
                strengthTextMesh.transform.position.z);

        if (!UsePerfect)
        {
            incrementalMenu.HidePerfectBar(.3f);
        }
        else
        {
            PrepareDive();
        }
    }

    private void HookEvents()
    {
    }
    
    #endregion
    
    #region Update

    protected void Update()
    {
        // Input and the depth label are handled here; the physics move itself happens in
        // FixedUpdate.
        if (state == PlayerState.Diving || state == PlayerState.Fishing)
        {
            MoveHook();

            if (state == PlayerState.Fishing)
            {
                // Depths below the surface are negative, so rising above StartRiseDepth ends
                // fishing and starts the tween home.
                if (rigidbody.position.y > GameManager.Instance.StartRiseDepth)
                {
                    Rise();
                }
            }

            if (depthTextMesh)
                depthTextMesh.text = Mathf.CeilToInt(transform.position.y - 0.1f) + "m";
        }
        else
        {
            if (state == PlayerState.None && UsePerfect)
            {
                // The meter uses unscaled time, so a change in time scale does not change its
                // speed.
                perfectTimer += Time.unscaledDeltaTime;
                PerfectCyclePos = PerfectCycleAnimation.Evaluate(perfectTimer / CycleDuration);
                // The absolute value makes mirrored positions equal; e.g. -0.5 and 0.5 give the
                // same PerfectValue.
                PerfectValue = PerfectValueCurve.Evaluate(Mathf.Abs(PerfectCyclePos));

                incrementalMenu.UpdatePerfectBar(PerfectCyclePos);
            }
        }
    }

    /// <summary>
    /// Shows the bar and restarts the meter at position 0; does nothing without the A/B flag.
    /// </summary>
    private void PrepareDive()
    {
        if (!UsePerfect)
        {
            return;
        }

        incrementalMenu.ShowPerfectBar(.3f);

        perfectTimer = 0;
        PerfectCyclePos = 0;
    }
    
    #endregion

    #region Dive
    
    /// <summary>
    /// Entry point for a tap; ignored unless idle and the previous round has finished.
    /// </summary>
    public void NextStep()
    {
        if (state == PlayerState.None && canDive)
        {
            Dive();
        }
    }

    private void Dive()
    {
        App.AnalyticsManager.TrackGameStarted();
        state = PlayerState.Diving;

        canDive = false;

        playerGraphicsAnimator.SetTrigger("Throw");
        waterWaveSpriteRenderer.enabled = false;
        strengthTextMesh.text = hookedFishList.Count + " / " + DataManager.Instance.LineStrengthValue + " <sprite=0>";

        incrementalMenu.HideMain(.3f);

        // The sequence is a 0.4 s wait, a callback that restores the wave and starts effects, then
        // the move down, which ends in OnDiveComplete.
        Sequence diveSequence = DOTween.Sequence()
            .AppendInterval(0.4f);

        if (UsePerfect)
        {
            // A perfect hit snaps the meter display to 0.5 before the rating animation plays.
            if (Mathf.Approximately(PerfectValue, 1))
            {
                incrementalMenu.UpdatePerfectBar(.5f);
            }

            // Inserted at time 0 so the rating animation overlaps the 0.4 s wait instead of
            // lengthening it.
            diveSequence.Insert(0, incrementalMenu.PerfectRatingAnim(PerfectValue));
        }

        // Uses the same target depth as the dive tween below; e.g. line length 30 with MaxDepth
        // -50 gives Max(-30, -50) = -30, and PerfectValue 1 with AdditionalDepth 10 pushes it to
        // -40.
        GameManager.Instance.SpawnChest(
            Mathf.Max(-DataManager.Instance.LineLengthValue, GameManager.Instance.MaxDepth) -
            AdditionalDepth * PerfectValue);

        diveSequence
            .AppendCallback(() =>
            {
                waterWaveSpriteRenderer.enabled = true;

                if (DiveBubbles)
                {
                    // PerfectValue 0 keeps the original rate, 1 gives ten times it, 0.5 gives 5.5
                    // times.
                    perfectEmission.rateOverDistanceMultiplier =
                        Mathf.Lerp(perfectInitialEmission, perfectInitialEmission * 10f, PerfectValue);
                    DiveBubbles.Play();
                }

                if (depthTextMesh)
                {
                    depthTextMesh.DOFade(1.0f, 1.0f);
                    depthTextMesh.transform.localScale =
                        Vector3.one * (Mathf.Approximately(1, PerfectValue) ? 1.5f : 1);
                }

                if (Mathf.Approximately(PerfectValue, 1))
                {
                    ScreenShaker.instance.Shake(.15f, 2f,true);

                    if (PerfectParticles)
                    {
                        PerfectParticles.Play();
                    }
                }
            })
            .Append(transform.DOMoveY(
                Mathf.Max(-DataManager.Instance.LineLengthValue, GameManager.Instance.MaxDepth) -
                AdditionalDepth * PerfectValue, diveDuration)
                .SetEase(Mathf.Approximately(PerfectValue, 1) ? perfectDiveEase : diveEase)
                .OnComplete(OnDiveComplete));
    }

    private void OnDiveComplete()
    {
        if (UsePerfect)
        {
            incrementalMenu.HidePerfectBar(.3f);
        }

        if (depthTextMesh)
        {
            depthTextMesh.transform.DOPunchScale(Vector3.one * .3f, 0.3f, 2);
            depthTextMesh.DOFade(0.0f, 0.5f).SetDelay(0.5f);
        }

        // Fishing begins only after the dive tween ends, so OnTriggerEnter2D hooks nothing during
        // the dive.
        state = PlayerState.Fishing;
        collider.enabled = true;

        // Ramps currentRiseSpeed from its current value, 0 after a completed rise, up to
        // fishingVerticalSpeed over startFishingDuration.
        DOTween.To(() => currentRiseSpeed, f => currentRiseSpeed = f, fishingVerticalSpeed, startFishingDuration)
            .SetEase(startFishingEase);
    }

    #endregion

    #region Moving, Fishing

    private void MoveHook()
    {
        // While the button is held the hook follows horizontal drags; on release the saved
        // positions return to NaN so the next press starts fresh.
        if (Input.GetMouseButton(0))
        {
            SetHorizontalPosition();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ResetSavedPosition();
        }
    }

    private void SetHorizontalPosition()
    {
        float currentMousePositionX = Input.mousePosition.x;

        // No jumpy movement when clicking or stopping clicking
        if (!float.IsNaN(previousMousePositionX))
        {
            // Moves relative to the hook's current x, not the pointer's absolute position; e.g. a
            // 20 pixel drag at speed 0.05 moves 1 unit, clamped to plus or minus CameraExtentX.
            float deltaPosition = currentMousePositionX - previousMousePositionX;
            float clampPosition = GameManager.Instance.CameraExtentX;
            newPositionX = Mathf.Clamp(transform.position.x + deltaPosition * fishingHorizontalSpeed, -clampPosition,
                clampPosition);
        }

        previousMousePositionX = currentMousePositionX;
    }

    protected void FixedUpdate()
    {
        if (state == PlayerState.Diving || state == PlayerState.Fishing)
        {
            // Starting from the rigidbody position keeps x unchanged when no drag target is set.
            Vector2 positionToMovePlayerTo = rigidbody.position;

            if (state == PlayerState.Fishing)
            {
                // Upward step per physics tick; e.g. speed 2 with a 0.02 s fixed step moves 0.04
                // units.
                float riseStep = currentRiseSpeed * Time.fixedDeltaTime;
                positionToMovePlayerTo += Vector2.up * riseStep;
                lastBuoyantForce = riseStep;
                lastFixedDeltaTime = Time.fixedDeltaTime;
            }

            if (!float.IsNaN(newPositionX))
            {
                positionToMovePlayerTo.x = newPositionX;
            }

            // The rise step and the horizontal target are applied together in one MovePosition per
            // physics step.
            rigidbody.MovePosition(positionToMovePlayerTo);
        }
    }

    protected void OnTriggerEnter2D(Collider2D collision)
    {
        // Hooks only in the Fishing state; chests are checked first, and a collider that is
        // neither a chest nor a fish, on itself or its root, is ignored.
        if (state == PlayerState.Fishing)
        {
            if (collision.GetComponent<LootChest>())
            {
                // Chests are attached but do not count toward the line strength.
                collision.GetComponent<LootChest>().Hook(collider.bounds.center, rigidbody);
                hookedChests.Add(collision.GetComponent<LootChest>());
            }
            else
            {
                Fish hitFish = collision.GetComponent<Fish>();
                if (!hitFish)
                {
                    // Falls back to the root object so hits on child colliders of a fish still
                    // count.
                    hitFish = collision.transform.root.GetComponent<Fish>();
                }

                if (!hitFish)
                {
                    return;
                }

                MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactLight);
                hitFish.Hook(collider.bounds.center, rigidbody);
                hookedFishList.Add(hitFish);
                strengthTextMesh.text = hookedFishList.Count + " / " + DataManager.Instance.LineStrengthValue +
                                        " <sprite=0>";

                // Reaching exactly the line strength ends fishing early; e.g. strength 5 rises on
                // the fifth fish.
                if (hookedFishList.Count == DataManager.Instance.LineStrengthValue)
                {
                    Rise();
                }
            }
        }
    }

    #endregion

    #region Rise

    void Rise()
    {
        // Leaving Fishing stops FixedUpdate's movement and the hooking, and the cleared drag keeps
        // x from being reused, so only the tween below moves the rigidbody.
        state = PlayerState.Rising;
        ResetSavedPosition();

        rigidbody.DOMove(new Vector2(0, 0), riseDuration).SetEase(riseEase)
            .OnComplete(OnRiseComplete);
    }

    private void OnRiseComplete()
    {
        state = PlayerState.Recap;
        // Snaps exactly to the origin and zeroes the rise speed, so the next OnDiveComplete ramp
        // starts from 0.
        rigidbody.position = Vector2.zero;
        currentRiseSpeed = 0;

        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Success);

        for (int i = 0; i < hookedFishList.Count; i++)
        {
            // Passes ten times recapDuration to each fish's Caught.
            hookedFishList[i].Caught(recapDuration * 10);
        }

        playerGraphicsAnimator.SetTrigger("Caught");

        waterWaveSpriteRenderer.enabled = false;

        if (hookedChests.Count > 0)
        {
            for (int i = 0; i < hookedChests.Count; i++)
            {
                hookedChests[i].MoveToBoat(ChestAnimEnd, ChestAnimHigh);
            }
        }

        if (incrementalMenu)
        {
            incrementalMenu.HideRecaps();
            incrementalMenu.DoRecap(.3f);
        }
        
        // Half a second after the recap UI is set up, the wave reappears and RecapGame starts.
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                waterWaveSpriteRenderer.enabled = true;
                StartCoroutine(RecapGame());
            });
    }

    #endregion
    
    #region Recap

    IEnumerator RecapGame()
    {
        // Fish are sorted by ascending reward and shown one by one or in reward groups, and a
        // click speeds up or skips the remaining waits. Afterwards the rating shows, then control
        // passes to the first chest's StartExpansion or straight to FinishRecapGame.
        float timer = 0;

        int fishCount = 0;
        reward = 0;
        
        Sprite lastSprite = null;
        // -1 marks that no group has started yet.
        int lastReward = -1;

        hookedFishList.Sort(new FishSorter());

        bool cancel = false;

        for (int i = 0; i < hookedFishList.Count; i++)
        {
            Fish fish = hookedFishList[i];

            if (!groupRecaps)
            {
                reward += fish.Reward;

                incrementalMenu.UpdateReward(reward, false);
                incrementalMenu.ShowNextRecap(fish.FishSprite, fish.Reward, true, fish.Rarity);

                // Each fish gets an equal share of recapDuration; e.g. 3 s over 6 fish is 0.5 s
                // each. Fish with rarity above 0 advance at half speed so they stay twice as long,
                // and after a click every fish advances three times as fast.
                while (timer < recapDuration / hookedFishList.Count)
                {
                    if (fish.Rarity <= 0)
                    {
                        if (cancel)
                        {
                            timer += Time.deltaTime * 3;
                        }
                        else
                        {
                            timer += Time.deltaTime;
                        }
                    }
                    else if (cancel)
                    {
                        timer += Time.deltaTime * .5f * 3;
                    }
                    else
                    {
                        timer += Time.deltaTime * .5f;
                    }


                    if (Input.GetMouseButtonDown(0))
                    {
                        cancel = true;
                    }

                    yield return null;
                }

                timer = 0;
            }
            else
            {
                // A group is shown only when the reward changes, which works because the sort puts
                // equal rewards next to each other.
                if (lastReward == -1)
                {
                    lastReward = fish.Reward;
                    lastSprite = fish.FishSprite;
                }
                else
                {
                    if (lastReward != fish.Reward)
                    {
                        incrementalMenu.UpdateReward(reward, false);
                        // Shows the previous group's sprite and count with the running reward,
                        // which does not yet include the fish that started the new group.
                        incrementalMenu.ShowNextRecap(lastSprite, fishCount, cancel, 0);

                        // After a click, group waits are skipped entirely rather than sped up.
                        while (timer < recapDuration && !cancel)
                        {
                            timer += Time.deltaTime;

                            if (Input.GetMouseButtonDown(0))
                            {
                                cancel = true;
                            }

                            yield return null;
                        }

                        lastReward = fish.Reward;
                        lastSprite = fish.FishSprite;
                        fishCount = 0;
                        timer = 0;
                    }
                }

                reward += fish.Reward;
                fishCount++;

                // The last group has no later reward change to flush it, so it is shown here
                // without a wait; an empty list shows no recap at all.
                if (i == hookedFishList.Count - 1)
                {
                    incrementalMenu.UpdateReward(reward, false);
                    incrementalMenu.ShowNextRecap(lastSprite, fishCount, cancel, 0);
                    timer = 0;
                }
            }
        }
        
        incrementalMenu.ShowRating();
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Success);

        timer = 0;

        while (timer < ratingDuration)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // Only the first chest is expanded here; FinishRecapGame then starts only when
        // FinishRecapGameAfterChest is called.
        if (hookedChests.Count > 0)
        {
            hookedChests[0].StartExpansion();
        }
        else
        {
            StartCoroutine(FinishRecapGame());
        }
    }

    public void AddChestScore(int _value)
    {
        // Lets chest code add to the round reward before collection; the total is shown without
        // the doubled flag.
        reward += _value;
        incrementalMenu.UpdateReward(reward, false);
    }

    public void FinishRecapGameAfterChest()
    {
        StartCoroutine(FinishRecapGame());
    }

    public IEnumerator FinishRecapGame()
    {
        // Waits for a collect choice, doubles on Double, otherwise shows an interstitial outside
        // the editor and the no-ad build, then pays out, raises FishCaught and resets so NextStep
        // can dive again.
        incrementalMenu.ShowCollectButtons(.3f);
        currentCollecting = CollectingStatus.Waiting;

        while (currentCollecting == CollectingStatus.Waiting)
        {
            yield return null;
        }

        incrementalMenu.HideCollectButtons(.3f);

        // Doubling covers the whole reward including chest scores; e.g. 120 becomes 240.
        if (currentCollecting == CollectingStatus.Double)
        {
            reward *= 2;
            incrementalMenu.UpdateReward(reward, true);
            
            yield return new WaitForSeconds(1.5f);
        }

        // Players who chose double skip the interstitial.
        if (currentCollecting != CollectingStatus.Double && !GameManager.NoAdVersion && !Application.isEditor)
        {
            watchingVid = true;
            DalmevanSauce.ShowInterstitial(OnFinishedInterstitial, false);

            while (watchingVid)
            {
                yield return null;
            }
        }
        
        DataManager.Instance.IncrementMoney(reward);
        FishCaught.Raise();

        App.AnalyticsManager.TrackGameCompleted(reward);

        if (incrementalMenu)
            incrementalMenu.FinishRecap(.3f);

        // Resets the meter before state returns to None, the state in which Update advances it.
        PrepareDive();

        hookedFishList.Clear();
        hookedChests.Clear();
        canDive = true;

        state = PlayerState.None;
    }

    public void CollectNormal()
    {
        currentCollecting = CollectingStatus.Normal;
    }

    public void CollectDouble()
    {
        // In the editor or the no-ad build doubling is granted at once; otherwise the rewarded
        // video callback chooses Double or Normal.
        if (Application.isEditor || GameManager.NoAdVersion)
        {
            currentCollecting = CollectingStatus.Double;
        }
        else
        {
            DalmevanSauce.ShowRewardedVideo(OnFinishedRewardedAd);
        }
    }

    private void OnFinishedRewardedAd(bool watchedAll)
    {
        if (watchedAll)
        {
            currentCollecting = CollectingStatus.Double;
        }
        else
        {
            currentCollecting = CollectingStatus.Normal;
        }
    }

    private void OnFinishedInterstitial()
    {
        watchingVid = false;
    }
    
    #endregion
    
    #region CollectingChest

    private enum CollectingStatus { Waiting, Normal, Double }

    #endregion

    #endregion

    private class FishSorter : IComparer<Fish>
    {
        public int Compare(Fish a, Fish b)
        {
            // Ascending Reward order, which RecapGame's grouping relies on to keep equal rewards
            // together.
            return a.Reward - b.Reward;
        }
    }
    
}
