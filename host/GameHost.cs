// The host: does the engine's part for the project's start classes (scenes, prefabs, assets,
// frames, typed commands) on the headless engine stand-in. No drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class GameHost
{
    /// <summary>
    /// Wait converts seconds into frames at this rate, so 0.5 seconds is 30 frames.
    /// </summary>
    public const int FramesPerSecond = 60;
    public string Program { get; private set; }
    /// <summary>
    /// Read from the engine's quit flag on every access; Wait stops stepping frames as soon as it
    /// is set.
    /// </summary>
    public bool Quit { get { return StandInEngine.QuitRequested; } }

    /// <summary>Resets the engine and the game's static state on the data folder, registers the
    /// program's scenes and loads its boot scene; freeSpins is scene_play's free-spin setting.</summary>
    public static GameHost Start(string program, string dataDir, bool freeSpins = true)
    {
        // Static fields are restored before the engine is reset and the scenes are built, so a
        // second Start in the same process begins from the same game state as the first.
        ResetGameStatics();
        StandInEngine.Reset(dataDir);
        var host = new GameHost { Program = program };
        // game and intro register the same scenes, and only intro adds UI_Intro to the boot scene;
        // any other program name throws before any scene is registered or loaded.
        switch (program)
        {
            case "game": case "intro": GameScenes.Register(program == "intro", freeSpins); break;
            case "tutorial": TutorialScenes.Register(); break;
            case "patch": PatchScenes.Register(); break;
            default: throw new ArgumentException("unknown program: " + program);
        }
        StandInEngine.LoadFirstScene("boot");
        return host;
    }

    /// <summary>Ends the run as the engine does on quit: every object is destroyed.</summary>
    public void Stop()
    {
        // Only root objects are destroyed explicitly, and their children go with them; the roots
        // are copied into a list first, and the frame after gives the destruction its turn.
        foreach (var go in StandInEngine.AllLiveObjects.Where(g => g.transform.parent == null).ToList())
            Object.Destroy(go);
        StandInEngine.Frame();
    }

    public void Frame() { StandInEngine.Frame(); }

    public void Wait(float seconds)
    {
        // At least one frame always runs: 0.001 seconds rounds to 0 and becomes 1, and 0.5 seconds
        // gives 30; the loop ends early once quit is requested.
        int frames = Math.Max(1, (int)Math.Round(seconds * FramesPerSecond));
        for (int i = 0; i < frames && !Quit; i++) StandInEngine.Frame();
    }

    /// <summary>Runs one typed command, each followed by one frame; returns what it prints.</summary>
    public string Command(string line)
    {
        // For example, click "Button Spin" splits into click and Button Spin; an empty or blank
        // line gives no parts and returns null without running a frame.
        var parts = Split(line);
        if (parts.Count == 0) return null;
        string output = null;
        // call, click and key fall through to the shared frame at the end; key has already run one
        // frame after the press, so it takes two. wait, show, quit and unknown commands return
        // without that extra frame.
        switch (parts[0])
        {
            case "call": output = Call(parts[1], parts.Skip(2).ToArray()); break;
            // The rest of the line is joined back with single spaces, so a name containing one
            // space also works unquoted.
            case "click": output = Click(string.Join(" ", parts.Skip(1))); break;
            case "key": StandInEngine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true)); Frame(); break; // down, then up
            case "wait": Wait(float.Parse(parts[1], CultureInfo.InvariantCulture)); return null;
            case "show": return Show();
            case "quit": Application.Quit(); return null;
            default: return "unknown command: " + parts[0];
        }
        Frame();
        return output;
    }

    /// <summary>
    /// Splits on spaces outside double quotes and drops the quotes themselves; runs of spaces make
    /// no empty parts, but "" yields one empty part because a quote marks the token as present.
    /// </summary>
    static List<string> Split(string line)
    {
        var result = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted) { if (any) result.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(c); any = true; }
        }
        if (any) result.Add(sb.ToString());
        return result;
    }

    /// <summary>Calls a public handler of the active component of that type, as a button's event
    /// does; an IEnumerator result runs as a coroutine on it.</summary>
    public string Call(string target, params string[] args)
    {
        // The split is at the last dot so that a namespaced type keeps its dots:
        // UI_HUD.OnButtonHome gives type UI_HUD and method OnButtonHome.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Type type = FindType(typeName);
        if (type == null) return "no type " + typeName;
        // Takes the first public method with that name whose required parameters number at most
        // the arguments and whose total parameters number at least them; (int a, int b = 0)
        // matches one or two arguments.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null) return "no method " + target;
        // For engine object types, the last object FindObjectsOfType returns is used; a static
        // method needs no instance.
        var component = typeof(Object).IsAssignableFrom(type) ? Object.FindObjectsOfType(type).OfType<MonoBehaviour>().LastOrDefault() : null;
        if (component == null && !method.IsStatic) return "no active " + typeName;
        var ps = method.GetParameters();
        var values = new object[ps.Length];
        // Trailing parameters without an argument take their declared default value.
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        object result = method.Invoke(method.IsStatic ? null : component, values);
        // An IEnumerator result is started as a coroutine on the found component, so it runs over
        // the frames that follow; any other non-null result is returned as text.
        if (result is IEnumerator routine) component.StartCoroutine(routine);
        else if (result != null) return result.ToString();
        return null;
    }

    static object Convert(string text, Type type)
    {
        // Enum names match case-insensitively, and numbers parse with the invariant culture, so
        // "0.5" reads as a half whatever the machine's locale.
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(string)) return text;
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public static Type FindType(string name)
    {
        // The game's assembly is searched before the engine's; a simple name or a full name both
        // match, and the first hit wins.
        foreach (var asm in new[] { typeof(Slot).Assembly, typeof(GameObject).Assembly })
        {
            var t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null) return t;
        }
        return null;
    }

    /// <summary>Fires the NGUI or uGUI button of the active GameObject of that name (the newest
    /// when several share it).</summary>
    public string Click(string name)
    {
        // Only objects active in the hierarchy with an NGUI or uGUI button count, so buttons under
        // an inactive parent, such as a hidden popup, are skipped; of several matches, the last in
        // AllLiveObjects is used.
        var go = StandInEngine.AllLiveObjects.LastOrDefault(g => g.name == name && g.activeInHierarchy
            && (g.GetComponent<UIButton>() != null || g.GetComponent<UnityEngine.UI.Button>() != null));
        if (go == null) return "no button " + name;
        var ngui = go.GetComponent<UIButton>();
        // NGUI wins when an object has both kinds of button; a false from Press is reported as
        // disabled.
        if (ngui != null) { if (!ngui.Press()) return "button " + name + " is disabled"; }
        else go.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        return null;
    }

    /// <summary>What a player sees, read from the game's own objects and save table.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        var scenes = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++) scenes.Add(SceneManager.GetSceneAt(i).name);
        var goScene = Gokit.Singleton<Gokit.GoScene>.Instance;
        // The Gokit scene name comes first (or "-" without a GoScene singleton), followed by every
        // loaded engine scene and the active one.
        sb.AppendLine("scene: " + (goScene != null ? goScene.CurScene.Value : "-") + " (loaded: " + string.Join(", ", scenes)
            + "; active: " + SceneManager.GetActiveScene().name + ")");
        // The tutorial program adds no lines of its own here.
        if (Program == "game" || Program == "intro") GameScenes.Show(sb);
        else if (Program == "patch") PatchScenes.Show(sb);
        // Open message boxes of both UI systems are listed with their text and the names of their
        // buttons, which are the names click expects.
        foreach (var box in Object.FindObjectsOfType<GoKit.GoMessageBoxNGUI>())
            sb.AppendLine("message box: " + box.m_label_Des.text + " [" + string.Join("/", box.GetComponentsInChildren<UIButton>().Select(b => b.name)) + "]");
        foreach (var box in Object.FindObjectsOfType<Gokit.GoMessageBox>())
            sb.AppendLine("message box: " + box.Title.text + " [" + string.Join("/", box.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.name)) + "]");
        foreach (var label in GUI.DrawnLabels) sb.AppendLine("gui: " + label);
        // TrimEnd drops the newline left by the last AppendLine.
        return sb.ToString().TrimEnd();
    }

    // --- the game's static state, as a new process would have it ---
    static Dictionary<FieldInfo, object> s_statics;

    /// <summary>
    /// Only fields a class can assign again are included: consts and readonly fields are left out,
    /// and inherited fields are left to the type that declares them.
    /// </summary>
    static IEnumerable<FieldInfo> StaticFields(Type t)
    {
        return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
    }

    static void ResetGameStatics()
    {
        // Open generic types are skipped because their static fields have no values to read; the
        // closed generic base classes from the game's assembly that the game's types derive from
        // are gathered instead.
        var types = typeof(Slot).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        var generic = new HashSet<Type>();
        foreach (var t in types)
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.Assembly == typeof(Slot).Assembly) generic.Add(b);
        // The first call runs every class constructor and records each field's value; every later
        // call restores from that record.
        if (s_statics == null)
        {
            s_statics = new Dictionary<FieldInfo, object>();
            foreach (var t in types)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in StaticFields(t)) s_statics[f] = f.GetValue(null);
            }
        }
        foreach (var p in s_statics)
        {
            object v = p.Value;
            // Each non-array collection is replaced by a fresh empty instance of its recorded
            // type, so entries added during a run are gone; arrays and all other values get the
            // recorded value back.
            if (v is ICollection && !(v is Array)) v = Activator.CreateInstance(v.GetType());
            p.Key.SetValue(null, v);
        }
        // Static reference fields of the gathered closed generic bases are set to null, while
        // value types and strings keep their current values, so reference state held per closed
        // type starts empty.
        foreach (var g in generic)
            foreach (var f in StaticFields(g))
                if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) f.SetValue(null, null);
    }

    // --- small reflection helpers for the builders and show ---
    public static object Get(object obj, string field)
    {
        // The walk climbs the base types because a private field is only found on the type that
        // declares it; on each level a field is tried before a property.
        for (var t = obj.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f.GetValue(obj);
            var p = t.GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null) return p.GetValue(obj);
        }
        throw new MissingFieldException(obj.GetType().Name, field);
    }

    /// <summary>
    /// Unlike Get, this writes fields only and never properties; a name found nowhere in the
    /// hierarchy throws.
    /// </summary>
    public static void Set(object obj, string field, object value)
    {
        for (var t = obj.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(obj, value); return; }
        }
        throw new MissingFieldException(obj.GetType().Name, field);
    }
}
