/*
 * Drives the game from text commands. Start resets the StandIn environment, sets
 * Application.persistentDataPath to the data directory, registers the three scene builders, loads
 * the menu and steps two frames. Run reads lines until input ends, a quit command arrives or
 * StandIn.QuitRequested is set; Execute strips comments, splits off the command word, and reports
 * errors without stopping the run. Objects are named by slash paths taken from the active
 * hierarchy. The host tracks a single hovered object, so pointer enter and exit come in pairs and
 * later mouse button presses reach it. Show prints the scene, the camera and the text, controls
 * and sprites of each active object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: registers the scenes, runs frames and turns command lines into engine input (README.md lists the commands).
public class Host
{
    /// <summary>
    /// Set by each Start call from its cup argument; it can be read from anywhere but set only
    /// here.
    /// </summary>
    public static bool Cup { get; private set; }
    /// <summary>
    /// The object that last received a pointer enter; Hover and the exit command keep it current,
    /// and down and up send mouse buttons to it.
    /// </summary>
    GameObject hovered;

    public static Host Start(string dataDir, bool cup)
    {
        StandIn.Reset();
        // Half the screen width and height puts the pointer at the screen centre.
        StandIn.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f)); // the pointer starts mid-screen
        Directory.CreateDirectory(dataDir);
        // Stored as an absolute path built from dataDir, after the directory has been created.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Cup = cup;
        StandIn.RegisterScene("MenuScene", MenuScene.Build);
        StandIn.RegisterScene("LevelScene", LevelScene.Build);
        StandIn.RegisterScene("LevelEditor", EditorScene.Build);
        SceneManager.LoadScene("MenuScene");
        StandIn.Step(2);
        return new Host();
    }

    public void Run(TextReader input)
    {
        string line;
        // QuitRequested is checked before each line is read, so a quit caused by the previous
        // command ends the run.
        while (!StandIn.QuitRequested && (line = input.ReadLine()) != null)
            if (!Execute(line)) break;
    }

    // Runs one command line; false when the host should stop.
    public bool Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines that start with # are skipped.
        if (line == "" || line.StartsWith("#")) return true;
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1);
        // A # starts a trailing comment for every command except type, whose text may contain #:
        // "wait 5 # settle" leaves rest = "5".
        if (cmd != "type" && rest.Contains('#')) rest = rest.Substring(0, rest.IndexOf('#'));
        // For type only leading spaces are removed, so trailing spaces in the typed text are kept.
        rest = cmd == "type" ? rest.TrimStart() : rest.Trim();
        // Either kind of error is printed and Execute still returns true, so a bad line does not
        // end the run; other exceptions show the inner exception's type and message when there is
        // one.
        try { return Run(cmd, rest); }
        catch (HostError e) { Console.WriteLine("error: " + e.Message); }
        catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
        return true;
    }

    bool Run(string cmd, string rest)
    {
        // RemoveEmptyEntries makes runs of spaces count as one separator.
        string[] w = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (cmd)
        {
            case "quit": return false;
            case "show": Show(); return true;
            case "wait": StandIn.Step(Int(rest)); return true;
            case "click":
                {
                    var b = PointerEventData.InputButton.Left;
                    // A trailing "right" or "middle" is read as the button only when at least two
                    // words are present, so "click UI/Play right" clicks UI/Play with the right
                    // button.
                    if (w.Length > 1 && (w[^1] == "right" || w[^1] == "middle"))
                    {
                        b = w[^1] == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Middle;
                        rest = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
                    }
                    var go = Find(rest);
                    var key = b == PointerEventData.InputButton.Left ? KeyCode.Mouse0 : b == PointerEventData.InputButton.Right ? KeyCode.Mouse1 : KeyCode.Mouse2;
                    // Order: hover, press the key and send pointer down, step a frame so the key
                    // is seen held, then release it, send up and click, and step again.
                    Hover(go);
                    StandIn.PressKey(key);
                    // If Down, Up and Click all return false, an error line is printed but the run
                    // goes on.
                    bool any = StandInPointer.Down(go, b);
                    StandIn.Step();
                    StandIn.ReleaseKey(key);
                    any |= StandInPointer.Up(go, b);
                    any |= StandInPointer.Click(go, b);
                    StandIn.Step();
                    if (!any) Console.WriteLine("error: nothing to click at " + rest);
                    return true;
                }
            // enter only moves the hover, with its exit and enter events, and steps one frame.
            case "enter": Hover(Find(rest)); StandIn.Step(); return true;
            case "exit":
                {
                    var go = Find(rest);
                    StandInPointer.Exit(go);
                    // hovered is cleared only if the object that was exited is the one being
                    // tracked.
                    if (hovered == go) hovered = null;
                    StandIn.Step();
                    return true;
                }
            case "drag":
                {
                    // drag takes its two paths from the space-split words, so neither path may
                    // contain a space.
                    if (w.Length != 2) throw new HostError("drag needs PATH TARGET");
                    var src = Find(w[0]); var dst = Find(w[1]);
                    Hover(src);
                    StandInPointer.Down(src, PointerEventData.InputButton.Left);
                    StandInPointer.Drag(src, dst);
                    Hover(dst);
                    StandInPointer.Up(src, PointerEventData.InputButton.Left); // as in Unity, the release goes to the pressed object
                    StandIn.Step();
                    return true;
                }
            case "type":
                {
                    int i = rest.IndexOf(' ');
                    // The path ends at the first space and the rest is the text, which may contain
                    // spaces or be empty.
                    string path = i < 0 ? rest : rest.Substring(0, i), text = i < 0 ? "" : rest.Substring(i + 1);
                    var f = Find(path).GetComponent<TMP_InputField>() ?? throw new HostError("no input field at " + path);
                    // The field is selected, given the text and deactivated, then onSubmit is
                    // called with its final text before a frame runs.
                    f.Select();
                    f.text = text;
                    f.DeactivateInputField();
                    f.onSubmit.Invoke(f.text);
                    StandIn.Step();
                    return true;
                }
            case "set":
                {
                    // The path and value are split at the last space, so the path may contain
                    // spaces but the value cannot.
                    int i = rest.LastIndexOf(' ');
                    if (i < 0) throw new HostError("set needs PATH VALUE");
                    string path = rest.Substring(0, i).Trim(), v = rest.Substring(i + 1);
                    var go = Find(path);
                    // Toggle is checked first, then Slider, then Dropdown, and only the first one
                    // found is set; bool.TryParse accepts "true" or "false" in any letter case.
                    if (go.GetComponent<Toggle>() is Toggle t) t.isOn = bool.TryParse(v, out var bv) ? bv : throw new HostError("not true/false: " + v);
                    else if (go.GetComponent<Slider>() is Slider s) s.value = Num(v);
                    else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) d.value = Int(v);
                    else throw new HostError("no toggle, slider or dropdown at " + path);
                    StandIn.Step();
                    return true;
                }
            case "mouse":
                {
                    if (w.Length != 2) throw new HostError("mouse needs X Y");
                    var cam = Camera.main ?? throw new HostError("no main camera");
                    // The world point (x, y, 0) is turned into a screen position through the main
                    // camera.
                    StandIn.SetMousePosition(cam.WorldToScreenPoint(new Vector3(Num(w[0]), Num(w[1]), 0)));
                    StandIn.Step();
                    return true;
                }
            case "scroll": StandIn.SetScroll(Num(rest)); StandIn.Step(); return true;
            // Press and release each get their own frame, so both the key-down and the key-up are
            // seen.
            case "key": { var k = Key(rest); StandIn.PressKey(k); StandIn.Step(); StandIn.ReleaseKey(k); StandIn.Step(); return true; }
            // A mouse button pressed or released also reaches the object the pointer was last sent to (enter/click).
            case "down": { var k = Key(rest); StandIn.PressKey(k); if (hovered && Mouse(k) is var b && b != null) StandInPointer.Down(hovered, b.Value); StandIn.Step(); return true; }
            // Mouse returns null for keys that are not mouse buttons, so only mouse keys reach the
            // hovered object.
            case "up": { var k = Key(rest); StandIn.ReleaseKey(k); if (hovered && Mouse(k) is var b && b != null) StandInPointer.Up(hovered, b.Value); StandIn.Step(); return true; }
        }
        throw new HostError("unknown command " + cmd);
    }

    void Hover(GameObject go)
    {
        // Hovering the object that is already hovered sends no events.
        if (hovered == go) return;
        // The old object gets Exit before the new one gets Enter.
        if (hovered) StandInPointer.Exit(hovered);
        hovered = go;
        StandInPointer.Enter(go);
    }

    class HostError : Exception { public HostError(string m) : base(m) { } }

    /// <summary>
    /// Both parsers use the invariant culture, so "2.5" works in any locale; Int rejects "2.5".
    /// </summary>
    static int Int(string s) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : throw new HostError("not a whole number: " + s);
    static float Num(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : throw new HostError("not a number: " + s);
    static PointerEventData.InputButton? Mouse(KeyCode k) => k == KeyCode.Mouse0 ? PointerEventData.InputButton.Left : k == KeyCode.Mouse1 ? PointerEventData.InputButton.Right : k == KeyCode.Mouse2 ? PointerEventData.InputButton.Middle : null;
    /// <summary>
    /// Enum.TryParse would accept a number such as "32", so numeric strings are rejected; names
    /// match in any case, for example "space" gives KeyCode.Space.
    /// </summary>
    static KeyCode Key(string s) => Enum.TryParse(s, true, out KeyCode k) && !int.TryParse(s, out _) ? k : throw new HostError("no key " + s);

    // Every active object with its path from the scene root, depth first in creation order; repeated paths get [n].
    static List<(string path, GameObject go)> Active()
    {
        var list = new List<(string, GameObject)>();
        var seen = new Dictionary<string, int>();
        void Walk(Transform t, string prefix)
        {
            var go = t.gameObject;
            // An object with activeSelf false is skipped together with its whole subtree;
            // destroyed objects fail the bool check.
            if (!go || !go.activeSelf) return;
            string p = prefix == null ? go.name : prefix + "/" + go.name;
            // Repeats are numbered from 1: the first "UI/Star" is shown plain, the second as
            // "UI/Star[1]" and the third as "UI/Star[2]".
            string shown = seen.TryGetValue(p, out int n) ? p + "[" + n + "]" : p;
            seen[p] = n + 1;
            list.Add((shown, go));
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), p);
        }
        // ToArray takes a copy of the root list before the walk.
        foreach (var r in StandIn.RootObjects.ToArray()) Walk(r.transform, null);
        return list;
    }

    static GameObject Find(string path)
    {
        if (path == "") throw new HostError("no PATH given");
        int index = 0;
        // A trailing [n] chooses the nth match; LastIndexOf('[') > 0 requires a name before the
        // bracket.
        if (path.EndsWith("]") && path.LastIndexOf('[') > 0 && int.TryParse(path[(path.LastIndexOf('[') + 1)..^1], out index))
            path = path.Substring(0, path.LastIndexOf('['));
        string tail = "/" + path;
        // A path matches a whole path, or a suffix that starts after a slash: "Play" matches
        // "LevelEditor/UI/Play" but not ".../Replay". The index counts over all matches, so it
        // agrees with Show's [n] when the full path is given.
        var hits = Active().Where(a => Strip(a.path) == path || Strip(a.path).EndsWith(tail)).ToList();
        if (index < hits.Count) return hits[index].go;
        throw new HostError("no active object " + path + (index > 0 ? "[" + index + "]" : ""));
    }

    /// <summary>
    /// Removes the [n] that Active adds, so stored paths compare with plain paths.
    /// </summary>
    static string Strip(string p) => p.EndsWith("]") && p.LastIndexOf('[') > 0 ? p.Substring(0, p.LastIndexOf('[')) : p;

    /// <summary>
    /// "0.###" prints at most three decimals: 1.5 gives "1.5" and 0.12345 gives "0.123".
    /// </summary>
    static string V(Vector2 v) => "(" + v.x.ToString("0.###", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.###", CultureInfo.InvariantCulture) + ")";
    static void Show()
    {
        var all = Active();
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        if (Camera.main is Camera cam) Console.WriteLine("camera " + V(cam.transform.position) + " size " + cam.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture));
        foreach (var (p, go) in all)
            if (go.GetComponent<TMP_Text>() is TMP_Text t && !string.IsNullOrEmpty(t.text)) Console.WriteLine(p + ": " + t.text.Replace("\n", "\\n"));
        foreach (var (p, go) in all)
        {
            var img = go.GetComponent<Image>();
            string sprite = img && img.enabled && img.sprite ? " " + img.sprite.name : "";
            // A button prints "off" when it is not interactable; a plain image is listed only for
            // objects without a Selectable.
            if (go.GetComponent<Button>() is Button b) Console.WriteLine(p + " [button" + (b.interactable ? "]" : ", off]") + sprite);
            else if (sprite != "" && !go.GetComponent<Selectable>()) Console.WriteLine(p + " [image]" + sprite);
            // Objects that are not Selectable but have any event handler component are marked
            // clickable.
            if (!go.GetComponent<Selectable>() && go.GetComponent<IEventSystemHandler>() != null) Console.WriteLine(p + " [clickable]");
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled) Console.WriteLine(p + " [sprite] " + V(go.transform.position) + " size " + V(r.size));
            if (go.GetComponent<Toggle>() is Toggle tg) Console.WriteLine(p + " [toggle] " + (tg.isOn ? "true" : "false"));
            if (go.GetComponent<Slider>() is Slider s) Console.WriteLine(p + " [slider] " + s.value.ToString("0.###", CultureInfo.InvariantCulture));
            // The option text is printed only when the value is a valid index into the options.
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) Console.WriteLine(p + " [dropdown] " + d.value + (d.value >= 0 && d.value < d.options.Count ? " " + d.options[d.value].text : ""));
            if (go.GetComponent<TMP_InputField>() is TMP_InputField f) Console.WriteLine(p + " [input] " + f.text);
        }
    }
}
