/*
 * Holds the game's money and four upgrade levels (line length, line strength, bait, idle), prices
 * each upgrade from inspector tuning, and loads and saves them through PlayerPrefs. CreateInstance
 * must run first: it sets the static Instance and fills state from saved prefs or, when CheatsOn
 * is set, from the cheat fields. Purchases subtract a price, raise a level and call Save. Offline
 * earnings use timestamps stored as JSON, measured up to the moment OnResumeGame records.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Data Manager", menuName = "Fish Master/Data Manager")]
public class DataManager : ScriptableObject
{
    [Header("Money")]
    [SerializeField] private int moneyDefaultValue;
    [Header("Line Length")]
    [SerializeField] private int lineLengthDefaultValue;
    [SerializeField] private int lineLengthIncrement;
    [SerializeField] private int lineLengthBaseCost;
    [SerializeField] private float lineLengthMultiplier;

    [Header("Line Strength")]
    [SerializeField] private int lineStrengthDefaultValue;
    [SerializeField] private int lineStrengthIncrement;
    [SerializeField] private int lineStrengthBaseCost;
    [SerializeField] private float lineStrengthMultiplier;

    [Header("Bait")]
    [SerializeField] private int baitDefaultValue;
    [SerializeField] private int baitIncrement;
    [SerializeField] private int baitBaseCost;
    [SerializeField] private float baitMultiplier;

    [Header("Idle")]
    [SerializeField] private int idleDefaultValue;
    [SerializeField] private float idleIncrement;
    [SerializeField] private int idleBaseCost;
    [SerializeField] private float idleMultiplier;
    /// <summary>
    /// How many levels above the owned length and strength levels the idle earnings cap is priced
    /// at.
    /// </summary>
    [SerializeField] private int idleCapAimedLvl;

    /// <summary>
    /// These fields supply starting values instead of saved data when CheatsOn is set.
    /// </summary>
    [Header("Cheats")]
    public bool CheatsOn;
    public int LengthLevel;
    public int StrengthLevel;
    public int EarningsLevel;
    public int ForcedMoney;

    private DateTime lastConnection;
    private DateTime lastLootBox;
    private DateTime timeWhenResuming;

    public static DataManager Instance;

    private long money;
    public long Money
    {
        get { return money; }
        private set
        {
            money = value;
            // Each assignment tweens MoneyToShow to the new total over one second with DOTween, so
            // displayed money counts up or down while Money already holds the final value.
            DG.Tweening.DOTween.To(() => MoneyToShow, (i) => MoneyToShow = i, value, 1.0f);
        }
    }
    public long MoneyToShow { get; private set; }

    public int LineLengthOwned { get; private set; }
    public long LineLengthPrice
    {
        // Price grows geometrically with levels owned: base 10, multiplier 1.5 and 2 owned gives
        // 10 × 2.25 = 22.5, cast down to 22.
        get { return (long)(lineLengthBaseCost * Mathf.Pow(lineLengthMultiplier, LineLengthOwned)); }
    }
    public int LineLengthValue
    {
        get { return lineLengthDefaultValue + lineLengthIncrement * (LineLengthOwned); }
    }
    /// <summary>
    /// Length the line would have at any level, owned or not.
    /// </summary>
    public int LineLengthForLevel(int lvl)
    {
        return lineLengthDefaultValue + lineLengthIncrement * (lvl);
    }
    /// <summary>
    /// Number of length levels current money could buy in a row. Example: 100 money, prices 10, 15,
    /// 22, 33, 50 gives 4 levels (10+15+22+33 = 80, and 80+50 is over 100).
    /// </summary>
    public int MaxPossibleLineLength
    {
        get
        {
            long tmpMoney = money;
            int longestAvailableLine = LineLengthOwned;

            // Each step pays the next level's price from a copy of money, leaving the real total
            // untouched.
            while (tmpMoney >= EstimateLengthPrice(longestAvailableLine))
            {
                tmpMoney -= EstimateLengthPrice(longestAvailableLine);
                longestAvailableLine++;
            }

            return longestAvailableLine;
        }
    }
    /// <summary>
    /// Same formula as LineLengthPrice but for any level, so later levels can be priced ahead.
    /// </summary>
    private long EstimateLengthPrice(int lvl)
    {
        return (long)(lineLengthBaseCost * Mathf.Pow(lineLengthMultiplier, lvl));
    }

    public int LineStrengthOwned { get; private set; }
    public long LineStrengthPrice
    {
        get { return (long)(lineStrengthBaseCost * Mathf.Pow(lineStrengthMultiplier, LineStrengthOwned)); }
    }
    public int LineStrengthValue
    {
        get { return lineStrengthDefaultValue + lineStrengthIncrement * (LineStrengthOwned); }
    }
    private long EstimateStrengthPrice(int lvl)
    {
        return (long)(lineStrengthBaseCost * Mathf.Pow(lineStrengthMultiplier, lvl));
    }

    public int BaitOwned { get; private set; }
    public long BaitPrice
    {
        get { return (long)(baitBaseCost * Mathf.Pow(baitMultiplier, BaitOwned)); }
    }
    public int BaitValue
    {
        get { return baitDefaultValue + baitIncrement * (BaitOwned); }
    }

    public int IdleOwned { get; private set; }
    public long IdlePrice
    {
        get { return (long)(idleBaseCost * Mathf.Pow(idleMultiplier, IdleOwned)); }
    }
    public int IdleValue
    {
        // Unlike the other values, idle grows geometrically and rounds up: default 10, increment
        // 1.2 and 2 owned gives 14.4, returned as 15.
        get { return Mathf.CeilToInt(idleDefaultValue * Mathf.Pow(idleIncrement, IdleOwned)); }
    }
    private long EstimateIdlePrice(int lvl)
    {
        return (long)(idleBaseCost * Mathf.Pow(idleMultiplier, lvl));
    }

    public long IdleEarningCap
    {
        // The cap is the largest of three prices: the length and strength levels idleCapAimedLvl
        // above those owned, and the next idle level.
        get { return (long)Mathf.Max(EstimateLengthPrice(LineLengthOwned + idleCapAimedLvl), EstimateStrengthPrice(LineStrengthOwned + idleCapAimedLvl), EstimateIdlePrice(IdleOwned + 1)); }
    }

    public void CreateInstance()
    {
        if (null == Instance)
        {
            Instance = this;

            if (!CheatsOn)
            {
                Initialize();
            }
            else
            {
                InitializeCheats();
            }
        }
    }

    private void Initialize()
    {
        // With no moneyLong string saved, money comes from the int key money, or the inspector
        // default when that is absent too.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("moneyLong")))
        {
            Money = PlayerPrefs.GetInt("money", moneyDefaultValue);
        }
        else
        {
            // A successful parse writes straight into the field, skipping the Money setter and its
            // tween.
            if (!long.TryParse(PlayerPrefs.GetString("moneyLong"), out money))
            {
                Money = PlayerPrefs.GetInt("money", moneyDefaultValue);
            }
        }

        MoneyToShow = Money;

        LineLengthOwned = PlayerPrefs.GetInt("lineLengthOwned", 0);
        LineStrengthOwned = PlayerPrefs.GetInt("lineStrengthOwned", 0);
        BaitOwned = PlayerPrefs.GetInt("baitOwned", 0);
        IdleOwned = PlayerPrefs.GetInt("idleOwned", 0);
    }

    private void InitializeCheats()
    {
        Money = ForcedMoney;
        MoneyToShow = Money;

        LineLengthOwned = LengthLevel;
        LineStrengthOwned = StrengthLevel;
        // Bait has no cheat field, so it still comes from saved prefs.
        BaitOwned = PlayerPrefs.GetInt("baitOwned", 0);
        IdleOwned = EarningsLevel;
    }

    public void ResetCheatsData()
    {
        InitializeCheats();
    }

    public void IncrementMoney(long incrementValue)
    {
        Money += incrementValue;
        Save();
    }

    public void IncrementLength()
    {
        // The price is read before the level rises, so the charge is for the level being bought;
        // the other Increment methods keep the same order.
        Money -= LineLengthPrice;
        LineLengthOwned++;
        Save();
    }

    public void IncrementStrength()
    {
        Money -= LineStrengthPrice;
        LineStrengthOwned++;
        Save();
    }

    public void IncrementBait()
    {
        Money -= BaitPrice;
        BaitOwned++;
        Save();
    }

    public void IncrementIdle()
    {
        Money -= IdlePrice;
        IdleOwned++;
        Save();
    }

    /// <summary>
    /// Applies a debug-panel value; levels are cast to int, and nothing is written to PlayerPrefs
    /// until a later Save.
    /// </summary>
    public void Set(CMDataModifier.ControlledParam p, long v)
    {
        switch (p)
        {
            case CMDataModifier.ControlledParam.Cash:
                Money = v;
                break;
            case CMDataModifier.ControlledParam.Length:
                LineLengthOwned = (int)v;
                break;
            case CMDataModifier.ControlledParam.Strength:
                LineStrengthOwned = (int)v;
                break;
            case CMDataModifier.ControlledParam.Offline:
                IdleOwned = (int)v;
                break;
            default:
                break;
        }
    }

    private void Save()
    {
        // While cheats are on, nothing is saved, so stored progress is left as it was.
        if (CheatsOn) return;

        // Money is stored as a string under moneyLong so values past the int range survive.
        PlayerPrefs.SetString("moneyLong", money.ToString());
        PlayerPrefs.SetInt("lineLengthOwned", LineLengthOwned);
        PlayerPrefs.SetInt("lineStrengthOwned", LineStrengthOwned);
        PlayerPrefs.SetInt("baitOwned", BaitOwned);
        PlayerPrefs.SetInt("idleOwned", IdleOwned);

        Dalmevan.mUtility.SaveData();
    }

    public void SaveLootBoxTime()
    {
        lastLootBox = DateTime.UtcNow;
        // Timestamps are kept as JSON of SerializedDateTime fields, in UTC to the second.
        PlayerPrefs.SetString("lastLootBox", JsonUtility.ToJson(new SerializedDateTime(lastLootBox)));
        PlayerPrefs.Save();
    }

    public void SaveTime()
    {
        lastConnection = DateTime.UtcNow;
        PlayerPrefs.SetString("lastConnection", JsonUtility.ToJson(new SerializedDateTime(lastConnection)));
        PlayerPrefs.Save();
    }
    
    public void OnResumeGame()
    {
        timeWhenResuming = DateTime.UtcNow;
    }

    public long GetOfflineEarnings()
    {
        // Offline time is in whole minutes, and under 5 pays nothing. Example: IdleValue 15 for 60
        // minutes gives 900, returned only if IdleEarningCap is at least 900.
        if (TimeSinceLastConnection() < 5)
        {
            return 0;
        }
        return (long)Mathf.Min(IdleValue * TimeSinceLastConnection(), IdleEarningCap);
    }

    /// <summary>
    /// Returns whole minutes since the last loot box, or -1 when none is saved or the stored value
    /// reads as empty.
    /// </summary>
    public int TimeSinceLastLootBox()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("lastLootBox")))
        {
            return -1;
        }

        SerializedDateTime readValue = JsonUtility.FromJson<SerializedDateTime>(PlayerPrefs.GetString("lastLootBox"));
        if (readValue)
        {
            lastLootBox = readValue.ToDateTime();
        }
        else
        {
            return -1;
        }

        return (int)DateTime.UtcNow.Subtract(lastLootBox).TotalMinutes;
    }

    private int TimeSinceLastConnection()
    {
        // With no readable stamp, the current time is saved as the last connection, so the result
        // counts from now.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("lastConnection")))
        {
            lastConnection = DateTime.UtcNow;
            SaveTime();
        }
        else
        {
            SerializedDateTime readValue = JsonUtility.FromJson<SerializedDateTime>(PlayerPrefs.GetString("lastConnection"));

            if (readValue)
            {
                lastConnection = readValue.ToDateTime();
            }
            else
            {
                lastConnection = DateTime.UtcNow;
                SaveTime();
            }
        }
        // Measured to timeWhenResuming rather than to now, so OnResumeGame must have run for the
        // result to cover the time away.
        return (int)timeWhenResuming.Subtract(lastConnection).TotalMinutes;
    }

    [Serializable]
    public class SerializedDateTime
    {
        [SerializeField] private int y;
        [SerializeField] private int m;
        [SerializeField] private int d;

        [SerializeField] private int h;
        [SerializeField] private int min;
        [SerializeField] private int sec;

        /// <summary>
        /// Treats null, or a value whose fields are all zero, as false; callers use this to detect
        /// a missing or unparsed stamp.
        /// </summary>
        public static implicit operator bool(SerializedDateTime dt)
        {
            if (dt == null)
            {
                return false;
            }

            if (dt.y == 0 && dt.m == 0 && dt.d == 0 && dt.h == 0 && dt.min == 0 && dt.sec == 0)
            {
                return false;
            }

            return true;
        }
        public SerializedDateTime(DateTime date)
        {
            y = date.Year;
            m = date.Month;
            d = date.Day;
            h = date.Hour;
            min = date.Minute;
            sec = date.Second;
        }

        public DateTime ToDateTime()
        {
            // Rebuilt as UTC with whole seconds; an out-of-range field makes the DateTime
            // constructor throw.
            return new DateTime(y, m, d, h, min, sec, DateTimeKind.Utc);
        }
    }
}
