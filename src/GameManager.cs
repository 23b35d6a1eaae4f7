/*
 * Runs the fishing world. Awake claims the static instance, measures the camera and copies spawn
 * values from the chosen area. It then lays out fish groups at stepped depths, with rare fish
 * placed in deeper groups. Update spawns further groups as the player sinks, and a catch clears
 * every group and respawns from the top, with latestSpawnedFishes as the cursor shared by the
 * spawning methods. It also keeps at most one tracked loot chest near the hook, cycles day phases,
 * and checks offline earnings at startup and on resume.
 */
using System;
using Dalmevan;
using UnityEngine;
using Random = UnityEngine.Random;
public class GameManager : MonoBehaviour
{
    [Header("Values")]
    [SerializeField] private FishGroup[] fishGroupArray;

    [Header("Values - Fish Group")]
    [SerializeField] private int fishGroupBaseReward;
    [SerializeField] private int fishGroupIncrementReward;
    [SerializeField] private int fishGroupMinDepth;
    [SerializeField] private int fishGroupIncrementDepth;
    [SerializeField] private int maxRareFishesPerGroup;
    [SerializeField] [Range(0f, 1f)] private float rareFishSpawnRate;
    [SerializeField] private Vector2Int rareFishDistance = new Vector2Int(2, 4);
    [SerializeField] private int maxShinyFishesPerGroup = 1;
    [SerializeField] [Range(0f, 1f)] private float shinyFishSpawnRate = 0.01f;

    [Header("Values - Chests")]
    public float ChestSpawnCooldown = 60;
    [Range(0, 1)]
    public float ChestChanceToSpawn = 0.01f;
    public float ChestOffsetFromDivingDepth = 10;
    public float ChestMinSpawningDepth = -50;
    
    public bool UseChests { get; private set; }
    private LootChest chestSpawned;
    
    [Header("Day Night Cycle")]
    public int DayPhases = 4;
    
    public bool UseDayNightCycle { get; private set; }
    /// <summary>
    /// Depths are negative going down, so adding one puts this just above the first group's top.
    /// </summary>
    public int StartRiseDepth { get { return fishGroupMinDepth + 1; } }
    public int MinDepth { get { return fishGroupMinDepth; } }
    /// <summary>
    /// Multiplication happens before the integer division. For example, min depth -5, step 10 and
    /// eight groups gives -5 - 10*8/2 = -45.
    /// </summary>
    public int MaxDepth { get { return fishGroupMinDepth - fishGroupIncrementDepth * fishGroupArray.Length / 2; } }
    public float CameraExtentX { get; private set; }
    public Vector2 CameraExtentY { get; private set; }
    public FishingArea CurrentArea { get; private set; }
    public bool IsPlaying{ get; private set; }

    public event Action GameStarted;
    public event Action GameEnded;
    public event Action ChangedDaytime;

    [Header("Objects")]
    [SerializeField] private GameObject fishPrefab;
    [SerializeField] private DataManager dataManager;
    [SerializeField] private LootChest chestPrefab; 
    
    public FishingArea[] Areas;
    public static bool NoAdVersion;

    private PlayerController playerController;
    private int previousFishGroupMinDepth;
    private int latestSpawnedFishes;

    public static GameManager Instance;
    private UIManager menu;

    [Header("Debug")]
    public bool NoAds;
    public bool CMVersion;
    public bool ForceChestSpawn;
    public FishingArea TestArea;
    
    // Day Night Cycle
    public int CurrentDayTime { get; private set; }
    private DateTime lastDayChange;

    [Header("LootChestVisual")] public LootChestVisual lootChestVisual;
    
    protected void Awake()
    {
        // Only the first instance claims the static reference and sets NoAdVersion, but every
        // instance still runs Initialize below.
        if (null == Instance)
        {
            Instance = this;
            NoAdVersion = NoAds || CMVersion;
            
        }

        Initialize();
    }

    private void Initialize()
    {
        mUtility.SetFrameRate(60);
        
        playerController = FindObjectOfType<PlayerController>();
        previousFishGroupMinDepth = 0;
        // Half the camera width; SpawnChest places chests within 80% of it on either side.
        CameraExtentX = mUtility.GetCameraBounds().extents.x;
        CameraExtentY = new Vector2(mUtility.GetCameraBounds().min.y, mUtility.GetCameraBounds().max.y);

        menu = FindObjectOfType<UIManager>();

        if (CMVersion)
        {
            dataManager.CheatsOn = true;
        }

        dataManager.CreateInstance();
        
        // InitializeArea must run before InitializeFishGroups, because it replaces fishGroupArray
        // and the reward, depth-step and rare-fish values the groups are built from.
        InitializeArea();
        InitializeFishGroups();

        // Every group has already spawned fish, so the cursor starts at the end and Update spawns
        // nothing until a catch resets it.
        latestSpawnedFishes = fishGroupArray.Length;
        
        CheckOfflineEarnings();
    }

    private void InitializeArea()
    {
        // TestArea wins over Areas. With neither, the method returns and the inspector values
        // stay. fishGroupMinDepth is never copied from the area.
        if (TestArea == null)
        {
            if (Areas != null && Areas.Length > 0)
                CurrentArea = Areas[0];
            else
                return;
        }
        else
        {
            CurrentArea = TestArea;
        }
        
        fishGroupArray = CurrentArea.FishGroupArray;
        fishGroupBaseReward = CurrentArea.FishGroupBaseReward;
        fishGroupIncrementReward = CurrentArea.FishGroupIncrementReward;
        fishGroupIncrementDepth = CurrentArea.FishGroupIncrementDepth;
        maxRareFishesPerGroup = CurrentArea.MaxRareFishesPerGroup;
        rareFishDistance = CurrentArea.RareFishDistance;
        rareFishSpawnRate = CurrentArea.RareFishSpawnRate;
        maxShinyFishesPerGroup = CurrentArea.MaxShinyFishesPerGroup;
        shinyFishSpawnRate = CurrentArea.ShinyFishSpawnRate;
    }

    private void InitializeFishGroups()
    {
        for (int i = 0; i < fishGroupArray.Length; i++)
        {
            FishGroup fishGroup = fishGroupArray[i];
            int reward = fishGroupBaseReward + fishGroupIncrementReward * i;
            // Each later group starts half a step below the previous group's top, so neighbours
            // overlap. With min -5 and step 10, group 0 spans -5 to -15, group 1 spans -10 to -20,
            // and group 2 spans -15 to -25.
            int minDepth = (i == 0) ? fishGroupMinDepth : previousFishGroupMinDepth - fishGroupIncrementDepth / 2;
            int maxDepth = minDepth - fishGroupIncrementDepth;
            
            fishGroup.Initialize(fishPrefab, reward, minDepth, maxDepth, maxShinyFishesPerGroup, shinyFishSpawnRate);
            // Initialize must come first so the group knows its prefab, reward and depth range
            // before spawning.
            fishGroup.SpawnFishes();
            previousFishGroupMinDepth = minDepth;
        }
        
        // Runs after the loop because rare fish are handed to deeper groups, which must already
        // have their depths.
        SpawnRareFishes();
    }

    /// <summary>
    /// Rare fish take the depth range of group i but are spawned by a group further down by the
    /// area's rareFishDistance (with the max inclusive), clamped to the last group.
    /// </summary>
    private void SpawnRareFishes()
    {
        for (int i = 0; i < fishGroupArray.Length; i++)
        {
            int spawnIndex = 0;
            int minDepth = fishGroupArray[i].minDepth;
            int maxDepth = fishGroupArray[i].maxDepth;
            
            for (int j = 0; j < maxRareFishesPerGroup; j++)
            {
                // Each of the maxRareFishesPerGroup attempts is dropped when the roll is above the
                // rate, so a rate of 1 spawns every attempt.
                if (Random.Range(0f, 1f) > rareFishSpawnRate)
                    continue;
                
                // The integer Random.Range excludes its max, hence the +1. With distance (2,4) and
                // ten groups, group 5 picks index 7 to 9, while group 8 picks 10 to 12 and is
                // clamped to 9.
                spawnIndex = Mathf.Min(fishGroupArray.Length - 1, i + Random.Range(rareFishDistance.x, rareFishDistance.y + 1));
                fishGroupArray[spawnIndex].SpawnRareFish(minDepth, maxDepth);
            }
        }
    }

    /// <summary>
    /// Spawns the next group in order, plus its rare fish, before advancing the counter; the
    /// caller must keep latestSpawnedFishes below the array length.
    /// </summary>
    private void SpawnNextFishes()
    {
        fishGroupArray[latestSpawnedFishes].SpawnFishes();
        // Reads latestSpawnedFishes, so it must run before the increment.
        SpawnNextRareFishes();
        latestSpawnedFishes++;
    }

    /// <summary>
    /// Same rolls as SpawnRareFishes, but only for the group at the cursor, spawning into groups
    /// further down.
    /// </summary>
    private void SpawnNextRareFishes()
    {
        int spawnIndex = 0;
        int minDepth = fishGroupArray[latestSpawnedFishes].minDepth;
        int maxDepth = fishGroupArray[latestSpawnedFishes].maxDepth;
        for (int j = 0; j < maxRareFishesPerGroup; j++)
        {
            if (Random.Range(0f, 1f) > rareFishSpawnRate)
                continue;
                
            spawnIndex = Mathf.Min(fishGroupArray.Length - 1, latestSpawnedFishes + Random.Range(rareFishDistance.x, rareFishDistance.y + 1));
            fishGroupArray[spawnIndex].SpawnRareFish(minDepth, maxDepth);
        }
    }

    public void SpawnChest(float hookDepth)
    {
        if (!UseChests || !chestPrefab)
            return;
        
        // A destroyed chest reads as false through Unity's null check, which lets a new one spawn.
        // While one exists, it is kept at the new hook-relative depth instead.
        if (chestSpawned)
        {
            Debug.Log("Prout");
            // Min keeps the chest no higher than ChestMinSpawningDepth. With offset 10 and min
            // -50, a hook at -20 gives -50, and a hook at -80 gives -70.
            chestSpawned.transform.position = 
                new Vector3(
                    chestSpawned.transform.position.x, 
                    Mathf.Min(hookDepth + ChestOffsetFromDivingDepth, ChestMinSpawningDepth),
                    0);
            return;
        }

        var elapsedTime = dataManager.TimeSinceLastLootBox();
        
        // A negative elapsed time does not block, so only a non-negative time under the cooldown
        // stops a spawn.
        if (elapsedTime < ChestSpawnCooldown && elapsedTime >= 0)
            return;
        
        // With the default 0.01 chance, about one call in a hundred passes. ForceChestSpawn skips
        // this roll but not the cooldown.
        if (Random.value >= ChestChanceToSpawn && !ForceChestSpawn)
            return;
        
        chestSpawned = Instantiate(
            chestPrefab,
            new Vector3(Random.Range(-CameraExtentX*0.8f, CameraExtentX*0.8f), Mathf.Min(hookDepth + ChestOffsetFromDivingDepth, ChestMinSpawningDepth), 0f),
            Quaternion.identity);

    }

    protected void Start()
    {
        HookEvents();

        // The A/B flags are set here, so chests stay off and the day cycle is ignored until Start
        // runs. DoDayTimeChange must follow them to pick a random phase.
        UseDayNightCycle = ABTestUtility.CheckABTest("Daytime");
        UseChests = ABTestUtility.CheckABTest("Loot");
        DoDayTimeChange(true);

        if (NoAds)
        {
            return;
        }

        // Banner ad
        DalmevanSauce.ShowBanner();
    }
    
    private void HookEvents()
    {
        playerController.FishCaught += OnFishCaught;
    }
    
    private void OnFishCaught()
    {
        for (int i = 0; i < fishGroupArray.Length; i++)
        {
            fishGroupArray[i].ResetGroup(false);
        }

        // Restarting from cursor 0 respawns the first three groups and leaves the cursor at 3 for
        // Update to continue from.
        latestSpawnedFishes = 0;
        for (int i = 0; i < 3; i++)
        {
            SpawnNextFishes();
        }
    }

    public void OnLootChestEvent(LootItemRef _ref)
    {
        lootChestVisual.gameObject.SetActive(true);
        lootChestVisual.SetLootChest(_ref);
        // The chest cooldown counts from the moment a chest's loot is handed over.
        dataManager.SaveLootBoxTime();
    }

    protected void Update()
    {
        if (Application.isEditor)
        {
            Debug.DrawLine(new Vector3(CameraExtentX, 0f, 0f), new Vector3(CameraExtentX, -1000f, 0f), Color.red);
            Debug.DrawLine(new Vector3(-CameraExtentX, 0f, 0f), new Vector3(-CameraExtentX, -1000f, 0f), Color.red);

            if (Input.GetKeyDown(KeyCode.T))
            {
                DoDayTimeChange();
            }
        }

        // Refreshed every frame because the camera follows the player.
        CameraExtentY = new Vector2(mUtility.GetCameraBounds().min.y, mUtility.GetCameraBounds().max.y);

        // Nothing spawns once every group is out. Otherwise the next group spawns when the player
        // drops below the bottom of the group three behind the cursor; at cursor 3, that is group
        // 0's maxDepth.
        if (latestSpawnedFishes == fishGroupArray.Length||
            playerController.transform.position.y >= fishGroupArray[latestSpawnedFishes - 3].maxDepth) return;
        SpawnNextFishes();
    }

    public void StartGame()
    {
        IsPlaying = true;
        GameStarted.Raise();
    }
    
    public void GameOver()
    {
        IsPlaying = false;
        GameEnded.Raise();
    }

    protected void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            CheckOfflineEarnings();

            // On resume, the phase only advances if more than five minutes have passed since the
            // last change.
            if (DateTime.UtcNow.Subtract(lastDayChange).TotalMinutes > 5)
            {
                DoDayTimeChange();
            }
        }
    }
    
    private void CheckOfflineEarnings()
    {
        // Offline earnings are shown only while the player is idle, not during a round.
        if (playerController.state != PlayerController.PlayerState.None)
            return;
		
        dataManager.OnResumeGame();
        // The popup needs a UIManager in the scene and a positive amount.
        if (dataManager.GetOfflineEarnings() > 0 && menu)
        {
            menu.ShowOfflineEarnings();
        }
    }

    /// <summary>
    /// With the cycle off, the phase is forced to 0 but the event is still raised, and
    /// lastDayChange is left as is. A random pick covers 0 to DayPhases-1. Otherwise the phase
    /// steps and wraps, so with four phases, 3 goes to 4 and then back to 0.
    /// </summary>
    public void DoDayTimeChange(bool random = false)
    {
        if (!UseDayNightCycle)
        {
            CurrentDayTime = 0;
            ChangedDaytime.Raise();
            return;
        }

        if (random)
        {
            CurrentDayTime = Random.Range(0, DayPhases); 
        }
        else
        {
            CurrentDayTime++;
        }
        
        if (CurrentDayTime >= DayPhases)
            CurrentDayTime = 0;

        ChangedDaytime.Raise();
        lastDayChange = DateTime.UtcNow;
    }
    
    // DEBUG
    public void ResetData()
    {
        DataManager.Instance = null;
        mUtility.DeleteData();
        mUtility.ReloadActiveScene();
    }
}
