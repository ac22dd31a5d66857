// The start of the game (the host's part, as Unity would do it): builds the scene that a Unity scene file
// would hold, runs the frame loop and turns typed commands into clicks, presses, keys, drags and touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class GameHost
{
    /// <summary>
    /// The fixed step of every frame; the wait command turns seconds into frames with it, so "wait
    /// 0.5" runs Round(0.5 / Dt) = 15 frames.
    /// </summary>
    public const float Dt = 1f / 30f;
    /// <summary>Frames stepped after every command (1/3 s: long enough for the tutorial pointer's 0.25 s move).</summary>
    public static int FramesPerCommand = 10;
    /// <summary>
    /// UILayer goes on UI Root and reaches every child made through Go; WallLayer marks map ground,
    /// and enemies get the mask 1 &lt;&lt; 8 = 256, so only that layer counts for them.
    /// </summary>
    public const int UILayer = 5, WallLayer = 8;

    /// <summary>
    /// Every object made by Panel, in build order: Screen lists panels in this order, while Layers
    /// re-sorts them by when they opened.
    /// </summary>
    readonly List<GameObject> panels = new List<GameObject>();
    GameObject uiRoot, ctlRoot, msgPanel;
    public Lead Lead { get; private set; }
    /// <summary>
    /// Set by the quit command, or when the game raised Application.quitRequested during a command;
    /// Program stops reading input once it is true.
    /// </summary>
    public bool QuitRequested { get; private set; }

    /// <summary>Builds a fresh scene from the saved progress and runs its first frames (Awake, Start).</summary>
    public static GameHost Start()
    {
        // Engine and Messenger are reset before the statics are restored, and GameData.Load runs
        // after RestoreStatics so the restore cannot overwrite the values it loads; clearing the
        // payment and quit flags keeps an earlier run's state out of this one.
        Engine.Reset();
        Messenger.Cleanup();
        RestoreStatics();
        GameData.Load();
        U3dCallAndroid.lastPayItem = null;
        Application.quitRequested = false;
        var host = new GameHost();
        // Menus are built before play objects because BuildPlay looks up "Play/Radar", which
        // BuildMenus creates through BuildHud.
        Engine.BeginScene();
        host.BuildMenus();
        host.BuildPlay();
        Engine.EndScene();
        host.Frames(3);
        return host;
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) { Engine.Step(Dt); Track(); }
    }

    // ---- lookup -------------------------------------------------------------------------------------------

    /// <summary>The object at a path ("Store/Weapons/EquipBtn"), or else the first active one of that name,
    /// searching the open panels from the top (the last opened) down, then the other scene objects.</summary>
    public GameObject Find(string path) =>
        Find(path, Layers().Concat(Engine.SceneObjects.Where(g => g.transform.parent == null && !panels.Contains(g))));

    /// <summary>
    /// A path with a slash matches only a root named by its first part, then walks active children
    /// part by part, trying every same-named sibling until one reaches the last part; a bare name
    /// is a depth-first search for the first active object of that name. Roots are tried in the
    /// given order and the first hit wins, so that order decides between duplicates.
    /// </summary>
    static GameObject Find(string path, IEnumerable<GameObject> roots)
    {
        var parts = path.Split('/');
        foreach (var root in roots)
        {
            if (!root.activeInHierarchy) continue;
            var found = parts.Length > 1
                ? (root.name == parts[0] ? FindPath(root, parts, 1) : null)
                : FindActive(root, parts[0]);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Open panels, top first: the one opened last is on top (same frame: the one built later).</summary>
    IEnumerable<GameObject> Layers() =>
        panels.Where(p => p.activeInHierarchy).OrderByDescending(p => opened.TryGetValue(p, out var n) ? n : 0).ToList();

    /// <summary>
    /// The opening number of each open panel, taken from openCount when Track first sees it active;
    /// a hidden panel loses its entry, so reopening it puts it on top again. An active panel with
    /// no entry yet sorts as 0, below every tracked one.
    /// </summary>
    readonly Dictionary<GameObject, int> opened = new Dictionary<GameObject, int>();
    readonly HashSet<GameObject> dialogs = new HashSet<GameObject>();
    int openCount;

    void Track()
    {
        foreach (var p in panels)
            if (!p.activeInHierarchy) opened.Remove(p);
            else if (!opened.ContainsKey(p)) opened[p] = ++openCount;
    }

    /// <summary>What a touch on NAME reaches: an open dialog's background covers everything below it.</summary>
    GameObject Target(string name)
    {
        // Layers is top first, so this is the highest open dialog; while one is open the search
        // covers only that dialog, and anything outside it, even a panel opened after it, cannot
        // be reached.
        var top = Layers().FirstOrDefault(dialogs.Contains);
        var go = top != null ? Find(name, new[] { top }) : Find(name);
        if (go != null) return go;
        throw new ArgumentException(top != null && Find(name) != null ? name + " is covered by the " + top.name + " dialog" : "nothing visible is named " + name);
    }

    static GameObject FindActive(GameObject go, string name)
    {
        if (!go.activeInHierarchy) return null;
        if (go.name == name) return go;
        foreach (Transform c in Children(go))
        {
            var f = FindActive(c.gameObject, name);
            if (f != null) return f;
        }
        return null;
    }

    static GameObject FindPath(GameObject go, string[] parts, int i)
    {
        if (i == parts.Length) return go;
        foreach (Transform c in Children(go))
            if (c.name == parts[i] && c.gameObject.activeInHierarchy)
            {
                var f = FindPath(c.gameObject, parts, i + 1);
                if (f != null) return f;
            }
        return null;
    }

    static IEnumerable<Transform> Children(GameObject go)
    {
        var t = go.transform;
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    public T Get<T>() where T : Component => (T)Object.FindObjectOfType(typeof(T));

    // ---- commands -----------------------------------------------------------------------------------------

    /// <summary>Runs one command line, steps the frames it takes and returns the screen.</summary>
    public string Do(string line)
    {
        // A null line counts as empty, and an empty line as show; the split keeps at most three
        // parts, so the last keeps its spaces and "type defenseInput 12 34" passes "12 34" whole.
        line = (line ?? "").Trim();
        var a = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = a.Length > 0 ? a[0] : "show", err = null;
        // Cleared before each command so the payment line reports only a payment asked by this
        // command.
        U3dCallAndroid.lastPayItem = null;
        try
        {
            switch (cmd)
            {
                case "click": Need(a, 2); Target(a[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
                case "press":
                case "release": Need(a, 2); Target(a[1]).SendMessage("OnPress", cmd == "press", SendMessageOptions.DontRequireReceiver); break;
                // The key name is parsed ignoring case; an unknown name makes Enum.Parse throw an
                // ArgumentException, which prints as a plain error.
                case "key": Need(a, 2); Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
                case "drag": Need(a, 3); Drag(F(a[1]), F(a[2])); break;
                case "touch": Need(a, 3); Touch(F(a[1]), F(a[2])); break;
                case "slide": Need(a, 3); Comp<UISlider>(a[1]).sliderValue = F(a[2]); break;
                case "select": Need(a, 3); Comp<UIPopupList>(a[1]).selection = a[2]; break;
                case "type": Need(a, 2); Comp<UIInput>(a[1]).label.text = a.Length > 2 ? a[2] : ""; break;
                // wait runs only its own frames: Do skips the usual FramesPerCommand for it.
                case "wait": Need(a, 2); Frames((int)Math.Round(F(a[1]) / Dt)); break;
                case "show": break;
                case "quit": QuitRequested = true; break;
                default: throw new ArgumentException("unknown command (click, press, release, key, drag, touch, slide, select, type, wait, show, quit)");
            }
            // Track runs once before stepping so a panel opened by the command itself is numbered
            // before its first frame.
            Track();
            if (cmd != "wait" && cmd != "show" && cmd != "quit") Frames(FramesPerCommand);
        }
        catch (Exception e) { err = e is ArgumentException ? e.Message : e.GetType().Name + ": " + e.Message; }
        // Any failure still returns the screen: ArgumentException messages print as they are,
        // other exceptions with their type name, so a bad number gives "FormatException: ...".
        // Saved progress is flushed after every command, failed or not.
        PreviewLabs.PlayerPrefs.Flush();
        if (Application.quitRequested) QuitRequested = true;
        return Screen() + (err == null ? "" : "error: " + err + "\n");
    }

    static void Need(string[] a, int n) { if (a.Length < n) throw new ArgumentException("missing argument for " + a[0]); }
    /// <summary>
    /// Parsed with the invariant culture so "0.5" reads the same under any system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    T Comp<T>(string name) where T : Component =>
        Target(name).GetComponent<T>() ?? throw new ArgumentException(name + " has no " + typeof(T).Name);

    /// <summary>
    /// Receivers are the active objects with a component whose type has a
    /// FingerGestures_OnFingerMove method; the list is taken before the first message, so objects
    /// switched on by the move get no end message.
    /// </summary>
    void Drag(float dx, float dy)
    {
        var receivers = Engine.SceneObjects.Where(g => g.activeInHierarchy && g.GetComponents<MonoBehaviour>().Any(m =>
            m.GetType().GetMethod("FingerGestures_OnFingerMove", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)).ToList();
        // Three quarters across and halfway up, right of the joystick; on a 480 by 320 screen that
        // is (360, 160).
        var pos = new Vector2(UnityEngine.Screen.width * 0.75f, UnityEngine.Screen.height * 0.5f);
        foreach (var g in receivers)
            g.SendMessage("FingerGestures_OnFingerMove", new DragGesture { Position = pos, DeltaMove = new Vector2(dx, dy), State = GestureRecognitionState.InProgress, ElapsedTime = 0.3f }, SendMessageOptions.DontRequireReceiver);
        Frames(1);
        foreach (var g in receivers.Where(g => g != null && g.activeInHierarchy))
            g.SendMessage("FingerGestures_OnFingerMove", new DragGesture { Position = pos, DeltaMove = Vector2.zero, State = GestureRecognitionState.Ended, ElapsedTime = 0.4f }, SendMessageOptions.DontRequireReceiver);
    }

    void Touch(float x, float y)
    {
        Input.SetTouches(new UnityEngine.Touch(0, new Vector2(x, y), TouchPhase.Began));
        Frames(1);
        Input.SetTouches(new UnityEngine.Touch(0, new Vector2(x, y), TouchPhase.Ended));
    }

    // ---- screen -------------------------------------------------------------------------------------------

    /// <summary>The screen as text: state, the open panels with their visible labels, sprites, sliders and
    /// buttons, the tutorial's next target, the open message and a payment asked by the last command.</summary>
    public string Screen()
    {
        // Panels come in build order, not stacking order; the message panel, hidden panels and
        // panels with nothing to show are skipped, and button names are made distinct, so two
        // buttons sharing a name show once.
        var sb = new StringBuilder("state: " + GameData.gameState + "\n");
        foreach (var p in panels)
        {
            if (p == msgPanel || !p.activeInHierarchy) continue;
            var items = new List<string>();
            var buttons = new List<string>();
            Describe(p, items, buttons);
            if (items.Count + buttons.Count == 0) continue;
            sb.Append(p.name).Append(":\n");
            Wrap(sb, "  ", items);
            Wrap(sb, "  buttons: ", buttons.Distinct().ToList());
        }
        string lead = null;
        // Any exception while reading the tutorial leaves its line out; bLead is checked before
        // bLead2, and Joystick and DragArea are turned into the touch and drag commands that reach
        // them, every other target into a click.
        try
        {
            if (Lead.bLead) lead = Lead.getCurLead();
            else if (Lead.bLead2) lead = Lead.getCurLead2();
        }
        catch (Exception) { }
        if (lead != null) sb.Append("tutorial: ").Append(lead == "Joystick" ? "touch the Joystick off its centre (touch 130 90)"
            : lead == "DragArea" ? "drag to look around (drag 40 10)" : "click " + lead).Append('\n');
        if (msgPanel.activeInHierarchy) sb.Append("message: ").Append(Flat(Get<MsgC>().msg.text)).Append("  (click CloseBtn)\n");
        if (U3dCallAndroid.lastPayItem != null) sb.Append("payment asked: ").Append(U3dCallAndroid.lastPayItem).Append(" (unpaid)\n");
        return sb.ToString();
    }

    /// <summary>
    /// Greedy wrap: items join one line, separated by single spaces, until the next would push it
    /// past 118 characters counted from the line start; a continuation line starts with as many
    /// spaces as head has, and the first item always joins the head however long it is.
    /// </summary>
    static void Wrap(StringBuilder sb, string head, List<string> items)
    {
        if (items.Count == 0) return;
        int start = sb.Length;
        sb.Append(head);
        foreach (var item in items)
        {
            if (sb.Length - start > head.Length && sb.Length - start + item.Length > 118) { sb.Append('\n'); start = sb.Length; sb.Append(' ', head.Length); }
            else if (sb.Length - start > head.Length) sb.Append(' ');
            sb.Append(item);
        }
        sb.Append('\n');
    }

    static void Describe(GameObject go, List<string> items, List<string> buttons)
    {
        if (!go.activeInHierarchy) return;
        if (go.GetComponent<BtnClick>() != null) buttons.Add(go.name);
        if (go.GetComponent<FireBtnClick>() != null) buttons.Add(go.name + "(press)");
        if (go.GetComponent<Joystick>() != null) buttons.Add(go.name + "(touch)");
        var label = go.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(label.text)) items.Add(go.name + "=\"" + Flat(label.text) + "\"");
        var sprite = go.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) items.Add(go.name + "=<" + sprite.spriteName + ">");
        var slider = go.GetComponent<UISlider>();
        if (slider != null) items.Add(go.name + "=" + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
        var popup = go.GetComponent<UIPopupList>();
        if (popup != null) items.Add(go.name + "=\"" + popup.selection + "\" of " + string.Join("|", popup.items));
        foreach (Transform c in Children(go)) Describe(c.gameObject, items, buttons);
    }

    /// <summary>
    /// "\r\n" is replaced first; replacing "\n" first would leave a stray "\r" before each
    /// separator.
    /// </summary>
    static string Flat(string s) => (s ?? "").Replace("\r\n", " / ").Replace("\n", " / ");

    // ---- fresh statics between scenes -----------------------------------------------------------------------

    static List<(FieldInfo f, object v)> statics;

    /// <summary>Every scene starts from the game's static values as the first scene of the process found them
    /// (as a new process would; tests build many scenes): then GameData.Load reads the saved ones, and
    /// references to objects of the dropped scene are cleared.</summary>
    static void RestoreStatics()
    {
        // The snapshot is taken once per process, at the first call: every static field, constants
        // and readonly ones excepted, of every type that is not an open generic in GameSniper's
        // assembly, with the value it holds then. DeclaredOnly lists each field once, under the
        // type that declares it.
        statics ??= typeof(GameSniper).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (f, v) in statics)
        {
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Fields of a Unity Object type, or arrays of one, are cleared since they would point
            // into the dropped scene; other arrays get a fresh shallow copy so the game writes to
            // the copy and not the snapshot; everything else gets its snapshot value back.
            f.SetValue(null, typeof(Object).IsAssignableFrom(t) ? null : v is Array arr ? arr.Clone() : v);
        }
    }
}
