// Stand-in for the engine's player: loads the first scene, runs frames of 1/50 s, and plays typed
// commands. The program and the tests drive the game through this class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Host
{
    static readonly string[] Level = { "Scenes/Level" };
    // The scene table: the root views of src/Resources that each scene instantiates.
    public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        ["Splash"] = new[] { "Scenes/Splash" },
        ["Start"] = new[] { "Scenes/UIRoot", "Scenes/UIMainController", "Scenes/UIGameController", "Scenes/GameUtility" },
        ["cs1"] = Level, ["cs2"] = Level, ["cs3"] = Level, ["cs4"] = Level, ["cs5"] = Level, ["cs6"] = Level, ["cs7"] = Level,
    };

    // What the Android side sends with UnitySendMessage: no other method, so no purchase handler, is reachable by `send`.
    static readonly string[] Sendable = { "theVideoBack", "PushMoreGame", "PopMoreGame" };

    static Dictionary<FieldInfo, object> initialStatics;
    static Dictionary<System.Collections.IList, object[]> initialLists;
    static Dictionary<System.Collections.IDictionary, System.Collections.DictionaryEntry[]> initialMaps;

    public Host(Action<string> output)
    {
        ResetStatics();
        EngineLoop.Reset();
        EngineLoop.Output = output;
        EngineLoop.SceneContent = name => Scenes.TryGetValue(name, out string[] views) ? views.Where(v => Resources.Load<GameObject>(v) != null).ToArray() : null;
    }

    // Each host starts from the values the game's statics had before any of it ran, so tests in one
    // process meet a fresh game, as a new launch does.
    static void ResetStatics()
    {
        FieldInfo[] statics = typeof(EngineLoop).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral).ToArray();
        if (initialStatics == null)
        {
            initialStatics = statics.Where(f => !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
            initialLists = statics.Where(f => f.IsInitOnly).Select(f => f.GetValue(null)).OfType<System.Collections.IList>().Where(l => !l.IsFixedSize).Distinct()
                .ToDictionary(l => l, l => l.Cast<object>().ToArray());
            initialMaps = statics.Where(f => f.IsInitOnly).Select(f => f.GetValue(null)).OfType<System.Collections.IDictionary>().Distinct()
                .ToDictionary(d => d, d => d.Cast<System.Collections.DictionaryEntry>().ToArray());
            return;
        }
        foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
        foreach (var pair in initialLists) { pair.Key.Clear(); foreach (object o in pair.Value) pair.Key.Add(o); }
        foreach (var pair in initialMaps) { pair.Key.Clear(); foreach (var e in pair.Value) pair.Key.Add(e.Key, e.Value); }
    }

    partial void StartServices();

    public void Start() { StartServices(); EngineLoop.LoadSceneNow("Splash"); }

    public void Stop()
    {
        EngineLoop.Shutdown();
        PlayerPrefs.Save();
    }

    public bool Quit => EngineLoop.QuitRequested;

    public void Wait(float seconds)
    {
        // Game time moves here in whole fixed frames as fast as the loop runs, not with the wall
        // clock as in a Unity player; the frame count is at least one, so `wait 0` still runs a
        // frame, and it stops early once quitting is requested.
        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / EngineLoop.FrameStep)); i < n && !Quit; i++) EngineLoop.Tick();
    }

    // A name or path; `name#n` is the n-th active object of that name, in the screen's order.
    public GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        GameObject go = parts.Length == 2
            ? EngineLoop.SceneRoots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
                .Where(g => g.name == parts[0]).Skip(int.Parse(parts[1]) - 1).FirstOrDefault()
            : GameObject.Find(name);
        if (go == null) throw new ArgumentException($"no active object {name}");
        return go;
    }

    // Plays one command line; an action runs one frame after it, so its end-of-frame work is done.
    public void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ');
        switch (words[0])
        {
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return;
            case "show": EngineLoop.Log(Show()); return;
            case "quit": Application.Quit(); return;
            case "click": EventSystem.Click(Find(rest)); break;
            case "press": EventSystem.Press(Find(rest)); break;
            case "release": EventSystem.Release(Find(rest)); break;
            case "key": Input.Press(Enum.Parse<KeyCode>(rest, true)); break;
            case "type":
                EventSystem.Click(Find(args[0]));
                // The text is set in one assignment after a click, not typed key by key as on a
                // device.
                Find(args[0]).GetComponent<InputField>().text = rest.Substring(args[0].Length).Trim();
                break;
            case "slide": Find(args[0]).GetComponent<Slider>().value = float.Parse(args[1], CultureInfo.InvariantCulture); break;
            case "send":
                if (!Sendable.Contains(args[1])) { EngineLoop.Log($"send: {args[1]} is not a message the Android side sends"); return; }
                Find(args[0]).SendMessage(args[1], string.Join(" ", args.Skip(2)));
                break;
            case "pause": EngineLoop.Pause(args[0] != "off"); break;
            case "push": UIMainController.GetInstance().Push(Enum.Parse<UIType>(rest)); break;
            default: OtherCommand(words[0], args); break;
        }
        EngineLoop.Tick();
    }

    partial void LevelCommand(string verb, string[] args, ref bool known);

    void OtherCommand(string verb, string[] args)
    {
        bool known = false;
        LevelCommand(verb, args, ref known);
        if (!known) OnlineCommand(verb, args, ref known);
        if (!known) EngineLoop.Log($"unknown command: {verb}");
    }

    // The screen: active objects under the scene's roots with what they show, and the open windows.
    public string Show()
    {
        var sb = new StringBuilder($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, time {Time.timeSinceLevelLoad:F2}s ==\n");
        UIMainController ui = UIMainController.GetInstance();
        if (ui != null)
            sb.Append($"windows: {string.Join(" < ", ui.windowStack)}; help layer: {string.Join(" < ", ui.httpWindowStack)}\n");
        foreach (GameObject root in EngineLoop.SceneRoots()) ShowNode(root.transform, 0, sb);
        return sb.ToString().TrimEnd();
    }

    static bool ShowNode(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        string what = Describe(t.gameObject);
        var inner = new StringBuilder();
        bool any = false;
        foreach (Transform child in t) any |= ShowNode(child, depth + 1, inner);
        if (what.Length == 0 && !any) return false;
        sb.Append(' ', depth * 2).Append(t.gameObject.name).Append(what).Append('\n').Append(inner);
        return true;
    }

    static string Describe(GameObject go)
    {
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled) continue;
            switch (c)
            {
                case Text text: parts.Add($"\"{text.text}\""); break;
                case InputField input: parts.Add($"input \"{input.text}\""); break;
                case Toggle toggle: parts.Add((toggle.isOn ? "[x]" : "[ ]") + (toggle.interactable ? "" : " (off)")); break;
                case Slider slider: parts.Add($"slider {slider.value:0.##}"); break;
                case Button button: parts.Add(button.interactable ? "button" : "button (off)"); break;
                case Image image when image.sprite != null: parts.Add($"image {image.sprite.name}" + (image.fillAmount < 1 ? $" {image.fillAmount:P0}" : "")); break;
            }
        }
        return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
    }
}
