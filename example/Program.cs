/*
 * Drives the game from text: the constructor resets the host and builds the scene, and Main passes
 * each line of standard input to Execute and prints what it returns. Each command sets host input
 * or calls UI callbacks directly, then moves game time on with Frames, which steps the host in
 * fixed frames. Scene objects are looked up by name or label with FindObjectsOfType on every call,
 * so nothing is cached between commands. Most bad commands come back as a one-line message ending
 * in a newline rather than as an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the scene, runs frames of 1/60 s of game time and feeds the
/// input typed on standard input, one command a line.
/// </summary>
public class Program
{
    /// <summary>
    /// Every frame moves the host on by exactly this step, so the seconds given to wait turn into a
    /// frame count: 0.5 s gives 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    public bool Quit { get; private set; }

    /// <summary>
    /// Tap and drag both start their press at the middle of MainScene.ScreenSize.
    /// </summary>
    private static readonly Vector2 center = MainScene.ScreenSize / 2f;

    public Program(bool editor = false, bool cmVersion = false)
    {
        // The host is reset and given its editor flag before the scene is built, and one frame
        // runs so the scene has had a frame before the first command.
        Host.Reset();
        Host.SetEditor(editor);
        MainScene.Build(cmVersion);
        Frames(1);
    }

    public static void Main(string[] args)
    {
        // Either flag may appear anywhere among the arguments.
        Program program = new Program(Array.IndexOf(args, "--editor") >= 0, Array.IndexOf(args, "--cm") >= 0);
        string line;
        while (!program.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(program.Execute(line));
        }
        // Input that ends without a quit command still runs one, so Host.Quit is called either
        // way.
        if (!program.Quit) program.Execute("quit");
    }

    // Runs one typed command and returns what it prints.
    public string Execute(string line)
    {
        // Runs of spaces give no empty words, and a blank line prints nothing; most commands read
        // only the second word.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                // The mouse goes down and up over one frame, and then the button named Tap is
                // invoked directly, so both the pointer handling and that button's handler run.
                Host.SetMouse(true, center);
                Frames(1);
                Host.SetMouse(false, center);
                Click("Tap");
                Frames(1);
                return "";
            case "drag":
                // Parsed with the invariant culture, so 0.5 reads the same under any locale; a
                // missing or malformed number throws here.
                float distance = float.Parse(argument, CultureInfo.InvariantCulture);
                Host.SetMouse(true, center);
                Frames(1);
                // Ten even steps: for drag 100 the pointer moves to centre x+10, x+20 and on to
                // x+100, one frame each, and is then released at the full distance.
                for (int i = 1; i <= 10; i++)
                {
                    Host.SetMouse(true, center + Vector2.right * distance * i / 10f);
                    Frames(1);
                }
                Host.SetMouse(false, center + Vector2.right * distance);
                Frames(1);
                return "";
            case "click":
                // Found before the frame runs, so the message reflects whether an interactable
                // button had that name at this moment.
                string clicked = Click(argument) ? "" : argument + " is not clickable\n";
                Frames(1);
                return clicked;
            case "press":
                GameObject target = Find(argument);
                // Host.Press is called even when no object has that name; only the returned
                // message tells the two cases apart.
                Host.Press(target);
                Frames(1);
                return target ? "" : argument + " is not there\n";
            case "key":
                // The name must match a KeyCode member exactly, case included, for example Escape.
                if (!Enum.TryParse(argument, out KeyCode key)) return "unknown key " + argument + "\n";
                Host.PressKey(key);
                Frames(1);
                return "";
            case "wait":
                // Rounded to whole frames: wait 1 gives 60 frames, and wait 0.01 gives 1.
                Frames(Mathf.RoundToInt(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime));
                return "";
            case "pause":
            case "resume":
                Host.Pause(words[0] == "pause");
                Frames(1);
                return "";
            case "type":
            case "toggle":
                // The label is every word between the command and the last one: toggle Music On
                // gives label Music and part name On, and type Name Bob gives label Name and text
                // Bob; with a single argument the label is empty, and no row then matches.
                string label = string.Join(' ', words, 1, Math.Max(words.Length - 2, 0));
                string last = words[words.Length - 1];
                if (words[0] == "type")
                {
                    // Input fields are matched by row alone, with no name check.
                    InputField field = RowPart<InputField>(label, null);
                    if (!field) return label + " has no input field\n";
                    field.text = last;
                    // Setting text does not fire onEndEdit, so its handlers are invoked here by
                    // hand with the new value.
                    field.onEndEdit.Invoke(field.text);
                }
                else
                {
                    Toggle toggle = RowPart<Toggle>(label, last);
                    if (!toggle) return label + " has no toggle " + last + "\n";
                    // Setting isOn to a new value fires the toggle's onValueChanged, as a click
                    // would.
                    toggle.isOn = !toggle.isOn;
                }
                Frames(1);
                return "";
            case "show":
                return Show();
            case "quit":
                Host.Quit();
                Quit = true;
                return "";
            default:
                return "unknown command " + words[0] + "\n";
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame(FrameTime);
    }

    private static bool Click(string name)
    {
        // The first interactable button with the name is used; a non-interactable one of the same
        // name is skipped, and only active objects are searched.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.name != name || !button.IsInteractable()) continue;
            button.onClick.Invoke();
            return true;
        }
        return false;
    }

    private static GameObject Find(string name)
    {
        // Returns the first active object with this name, or null.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name == name) return t.gameObject;
        }
        return null;
    }

    // The part T (named NAME, when one is given) of the active row whose label reads LABEL: on the
    // row itself or on one of its children.
    private static T RowPart<T>(string label, string name) where T : Component
    {
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            Transform row = text.transform.parent;
            // An empty label never matches, and a text with no parent has no row to search.
            if (label == "" || text.text != label || row == null) continue;
            foreach (T part in UnityEngine.Object.FindObjectsOfType<T>())
            {
                // A part counts when it is the row itself or a direct child of the row; deeper
                // descendants are not searched.
                if ((part.transform == row || part.transform.parent == row) && (name == null || part.name == name)) return part;
            }
        }
        return null;
    }

    private static string Show()
    {
        // A PlayerController and a DataManager must both be in the scene, or reading their fields
        // below throws.
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        DataManager data = DataManager.Instance;
        StringBuilder text = new StringBuilder();
        text.Append("state=").Append(player.state)
            .Append(" money=").Append(data.Money)
            .Append(" length=").Append(data.LineLengthValue)
            .Append(" strength=").Append(data.LineStrengthValue)
            .Append(" bait=").Append(data.BaitOwned)
            .Append(" idle=").Append(data.IdleValue)
            .Append(" daytime=").Append(GameManager.Instance.CurrentDayTime)
            .Append(" fish=").Append(UnityEngine.Object.FindObjectsOfType<Fish>().Length);
        // A chest on screen, where the player would see it: x and depth.
        LootChest chest = UnityEngine.Object.FindObjectOfType<LootChest>();
        if (chest)
        {
            // One decimal with the invariant culture, for example chest=3.2,-7.5.
            text.Append(" chest=").Append(chest.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture))
                .Append(',').Append(chest.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture));
        }
        text.Append('\n');
        // Every active component is checked, but only texts, input fields and toggles print, each
        // as name: value on its own line; newlines inside a value are written as \n so each entry
        // stays on one line.
        foreach (Component part in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            string shown = part is TMP_Text label ? label.text : part is InputField field ? field.text : part is Toggle toggle ? toggle.isOn.ToString() : null;
            if (shown != null) text.Append(part.name).Append(": ").Append(shown.Replace("\n", "\\n")).Append('\n');
        }
        return text.ToString();
    }
}
