using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a PlayerPrefs file of the test's own, with Random
/// seeded; saves given as `key=value` lines are written to that file first. A change given is
/// made to a second build of the scene before it wakes, as a designer would set it.
/// </summary>
public static class Game
{
    private static string lastPath;

    public static Program Start(string saves = "", bool editor = false, bool cmVersion = false, int seed = 1, Action change = null)
    {
        // Each start's file is removed at the next start, the last one when the run ends.
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        if (lastPath == null) AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(lastPath);
        else File.Delete(lastPath);
        lastPath = path;
        File.WriteAllText(path, saves.Replace(";", "\n"));
        Environment.SetEnvironmentVariable("PLAYERPREFS", path);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.Reset();
        DataManager.Instance = null;
        UnityEngine.Random.InitState(seed);
        Program game = new Program(editor, cmVersion);
        if (change == null) return game;
        Host.Reset();
        Host.SetEditor(editor);
        DataManager.Instance = null;
        Host.LoadScene(() =>
        {
            typeof(MainScene).GetMethod("Create", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { cmVersion });
            change();
        });
        game.Frames(1);
        return game;
    }

    // What the game and the services logged since the start.
    public static StringWriter Log { get; private set; }

    // A second start on the same saves, as when the player opens the game again.
    public static Program Restart(bool editor = false)
    {
        Host.Reset();
        DataManager.Instance = null;
        return new Program(editor);
    }

    // A saved time the given minutes ago, as DataManager stores it.
    public static string Ago(double minutes)
    {
        return JsonUtility.ToJson(new DataManager.SerializedDateTime(DateTime.UtcNow.AddMinutes(-minutes)));
    }

    // Puts a fish, stopped, where the rising hook will pass, so that the round has a catch.
    public static Fish FishInTheWay(float depth)
    {
        Fish[] all = UnityEngine.Object.FindObjectsOfType<Fish>();
        Fish fish = all[all.Length - 1];
        Set(fish, "speed", 0f);
        fish.transform.position = new Vector3(0f, depth, 0f);
        return fish;
    }

    public static PlayerController Player
    {
        get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); }
    }

    public static T Find<T>(string name) where T : Component
    {
        foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (found.name == name) return found;
        }
        return null;
    }

    public const string AllOn = "ABTest_Perfect=1;ABTest_Daytime=1;ABTest_Loot=1";
    public const string AllOff = "ABTest_Perfect=0;ABTest_Daytime=0;ABTest_Loot=0";

    public static void Set(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    private static FieldInfo Field(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        throw new MissingFieldException(name);
    }
}
