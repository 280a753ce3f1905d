/*
 * Drives the game from a text script. Main checks for a single scene argument, builds that scene
 * through SceneBuilder.Load, then passes each standard-input line to Run until input ends and
 * prints a final status. Run turns commands into Engine frames, Rewired actions or Engine key
 * states, and object queries; frames and show print a line, while input commands print only
 * errors. Status picks its report by the scene name that Start stores, so Start has to run before
 * Status or the frames command.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Opsive.UltimateCharacterController.Character;
using Prime31.StateKit;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: loads a scene, then runs frames of 1/60 s and reads commands from standard input.
/// </summary>
public static class Program
{
    static readonly string[] Axes = { "Horizontal", "Vertical", "UIHorizontal", "UIVertical" };
    static string scene;

    public static int Main(string[] args)
    {
        // Invariant culture on every thread makes float.TryParse in Run accept a dot as the
        // decimal mark and makes the F2 figures in status lines print with a dot, whatever the
        // machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // && binds tighter than ||, so this rejects any argument count other than one, and any
        // single argument that is neither scene name; exit code 2 marks a usage error.
        if (args.Length != 1 || args[0] != SceneBuilder.Sandbox && args[0] != SceneBuilder.KitBash)
        {
            System.Console.Error.WriteLine("usage: dotnet run --project Player -- Sandbox|KitBash");
            return 2;
        }
        Start(args[0]);
        string line;
        while ((line = System.Console.In.ReadLine()) != null)
        {
            var output = Run(line);
            if (output != null) System.Console.Out.WriteLine(output);
        }
        System.Console.Out.WriteLine(Status());
        return 0;
    }

    public static void Start(string name)
    {
        scene = name;
        SceneBuilder.Load(name);
    }

    /// <summary>Runs one command; returns what it prints, or null for nothing.</summary>
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return null;
        try
        {
            switch (words[0])
            {
                // A case whose when clause fails, such as a wrong word count or a non-number,
                // drops out of the switch to the unknown-command error. frames 0 or a negative
                // count runs no frame but still prints the status.
                case "frames" when words.Length == 2 && int.TryParse(words[1], out var n):
                    for (int i = 0; i < n; i++) Engine.Frame();
                    return Status();
                case "down" when words.Length == 2: return Press(words[1], true);
                case "up" when words.Length == 2: return Press(words[1], false);
                // tap holds the input for exactly one frame: press, one Engine.Frame, release; if
                // the press is rejected, no frame runs.
                case "tap" when words.Length == 2:
                    var error = Press(words[1], true);
                    if (error != null) return error;
                    Engine.Frame();
                    return Press(words[1], false);
                case "axis" when words.Length == 3 && Axes.Contains(words[1]) && float.TryParse(words[2], out var v):
                    Input().SetAction(words[1], v);
                    return null;
                // The path is cut from the trimmed line rather than taken from words, so names
                // with spaces such as Main Camera survive; Substring(4) skips the word show.
                case "show" when words.Length >= 2: return Show(line.Trim().Substring(4).Trim());
            }
        }
        catch (Exception e) when (e is ArgumentException)
        {
            // Only ArgumentException and its subclasses become an error line; any other exception
            // leaves Run and ends the program.
            return "error: " + e.Message;
        }
        return "error: unknown command '" + line.Trim() + "'";
    }

    static Rewired.Player Input() => Rewired.ReInput.players.GetPlayer("Player");

    static string Press(string name, bool down)
    {
        // An action name from RewiredConsts.Action wins over a key of the same name. Otherwise a
        // single letter or digit, or a KeyCode name matched case-insensitively, goes to
        // Engine.SetKey. Actions get 1 while held and 0 on release.
        if (typeof(RewiredConsts.Action).GetField(name) != null) Input().SetAction(name, down ? 1 : 0);
        else if (name.Length == 1 && char.IsLetterOrDigit(name[0]) || Enum.TryParse<KeyCode>(name, true, out _)) Engine.SetKey(name, down);
        else return "error: unknown action or key '" + name + "'";
        return null;
    }

    public static GameObject Find(string path)
    {
        // A limit of 2 splits off only the root name: Canvas/HUDBar/Label gives the root Canvas
        // and the rest HUDBar/Label, which Transform.Find walks one level per slash. If several
        // roots match, the first one wins.
        var parts = path.Split('/', 2);
        var root = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(o => o.name == parts[0]);
        if (root == null || parts.Length == 1) return root;
        return root.transform.Find(parts[1])?.gameObject;
    }

    static string Show(string path)
    {
        var go = Find(path);
        if (go == null) return "error: no object at '" + path + "'";
        var t = go.transform;
        return $"show:    {path} pos={V(t.position)} local={V(t.localPosition)} euler={V(t.eulerAngles)} active={go.activeInHierarchy}";
    }

    /// <summary>
    /// Adding 0f turns a negative zero into a positive one, and the Replace catches small negatives
    /// that round to -0.00, such as -0.004, so jitter around zero leaves the printed text
    /// unchanged.
    /// </summary>
    static string V(Vector3 v) => $"({v.x + 0f:F2},{v.y + 0f:F2},{v.z + 0f:F2})".Replace("-0.00", "0.00");

    public static string Status() => scene == SceneBuilder.Sandbox ? SandboxStatus() : KitBashStatus();

    static string SandboxStatus()
    {
        var machine = (SKStateMachine<UIStateMachineContext>)Engine.GetField(Find("Canvas").GetComponent<UIManager>(), "machine");
        // The first ProCamera2D target counts as the focused character; with no targets, indexing
        // throws ArgumentOutOfRangeException, which Run reports as an error line.
        var targets = Find("Main Camera").GetComponent<ProCamera2D>().CameraTargets.Select(c => c.TargetTransform).ToList();
        var first = targets[0].GetComponent<UltimateCharacterLocomotion>();
        var active = ((Opsive.UltimateCharacterController.Character.Abilities.Ability[])Engine.GetField(first, "m_Abilities")).Where(a => a.IsActive).Select(a => a.GetType().Name);
        var cannon = Find("Renlatia").GetComponent<UltimateCharacterLocomotion>().GetAbility<Renlatia.Character.Abilities.Mobility.Cannon>();
        var slots = (ControllableCharacterSlotsSO)Engine.GetField(cannon, "controllableCharacterSlotsSO");
        int inUse = new[] { slots.alpha, slots.beta, slots.prod }.Count(s => !s.IsUsing(null));
        var label = Find("Canvas/HUDBar/Label").GetComponent<TextMeshProUGUI>().text;
        return $"Sandbox: t={Time.time:F2} ui={machine.currentState.GetType().Name} focus={string.Join(",", targets.Select(t => t.name))} " +
            $"pos={V(first.transform.position)} grounded={first.Grounded} active={string.Join(",", active)} timescale={first.TimeScale:0.##} " +
            $"label={label} slots={inUse} orb={V(Find("ArcOrb").transform.position)}";
    }

    static string KitBashStatus()
    {
        var robot = Find("Robot").transform;
        var kitBash = robot.Find("Body/KitBash");
        var parts = kitBash == null ? "" : string.Join(",", kitBash.Cast<Transform>().Select(c => c.name + ":" + c.childCount));
        // files= counts .png files in the screenshot folder, which BuildKitBash empties at load,
        // so the count covers only shots from this run.
        int files = Directory.Exists(SceneBuilder.ScreenshotFolder) ? Directory.GetFiles(SceneBuilder.ScreenshotFolder, "*.png").Length : 0;
        return $"KitBash: t={Time.time:F2} pos={V(robot.position)} parts={parts} files={files}";
    }
}
