using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Acts as the player on the typed commands and runs the frames in between, printing what the
/// player would see happen: scene loads, dialogs opened and closed, notifications.
/// </summary>
public static class Player
{
    public const float Delta = 0.05f;
    private static readonly HashSet<GameObject> dialogs = new HashSet<GameObject>();
    private static string notification = "";

    /// <summary>Opens the first scene on a portrait phone screen, as the engine does at launch.</summary>
    public static void Start(string prefsPath)
    {
        Layout.Register();
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.dpi = 400;
        EngineHost.PrefsPath = prefsPath;
        OpenScene("StartScene");
    }

    public static void Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click": Click(arg); break;
            case "tap": Tap(arg); break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key)) Key(key);
                else Print("no key " + arg);
                break;
            case "select": Select(arg); break;
            case "drag":
                var d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                break;
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "scene": OpenScene(arg); break;
            case "text": Print(arg + ": " + (TextOf(arg) ?? "(none)")); break;
            case "list": List(); break;
            default: Print("unknown command: " + parts[0]); break;
        }
    }

    public static void Frame()
    {
        EngineHost.Step(Delta);
        Watch();
    }

    public static void Wait(float seconds)
    {
        for (var t = 0f; t < seconds && !EngineHost.QuitRequested; t += Delta) Frame();
    }

    public static void OpenScene(string name)
    {
        EngineHost.LoadScene(name);
        Frame();
    }

    /// <summary>Invokes the onClick of the active button on the named object, as a touch on it would; a button that is not interactable, itself or through a CanvasGroup above it, is refused.</summary>
    public static bool Click(string name)
    {
        var button = Find(name)?.GetComponent<Button>();
        if (button == null || !button.interactable || Blocked(button.transform))
        {
            Print("no button " + name);
            return false;
        }
        button.onClick.Invoke();
        Frame();
        return true;
    }

    /// <summary>Presses and releases the mouse over a world object, so the scripts' own checks decide what was hit.</summary>
    public static bool Tap(string name)
    {
        var go = Find(name);
        if (go == null)
        {
            Print("no object " + name);
            return false;
        }
        var point = Camera.main.WorldToScreenPoint(go.transform.position);
        EngineHost.SetMouse(point, true);
        Frame();
        EngineHost.SetMouse(point, false);
        Frame();
        return true;
    }

    /// <summary>Whether a CanvasGroup on the object or above it is not interactable.</summary>
    private static bool Blocked(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup group && !group.interactable) return true;
        return false;
    }

    /// <summary>Presses the mouse at the screen centre, moves it by dx, dy pixels over five frames and releases it, as a finger drags.</summary>
    public static void Drag(float dx, float dy)
    {
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        for (var i = 0; i <= 5; i++)
        {
            EngineHost.SetMouse(start + new Vector3(dx * i / 5, dy * i / 5, 0), true);
            Frame();
        }
        EngineHost.SetMouse(start + new Vector3(dx, dy, 0), false);
        Frame();
    }

    /// <summary>Picks option VALUE of the dropdown on the named object: "select NAME VALUE".</summary>
    public static void Select(string arg)
    {
        var cut = arg.LastIndexOf(' ');
        var dropdown = cut > 0 ? Find(arg.Substring(0, cut))?.GetComponent<Dropdown>() : null;
        if (dropdown == null)
        {
            Print("no dropdown " + arg);
            return;
        }
        dropdown.value = int.Parse(arg.Substring(cut + 1));
        Frame();
    }

    public static void Key(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        Frame();
        EngineHost.SetKey(key, false);
        Frame();
    }

    /// <summary>The text on the named object or, failing that, the first text among its children.</summary>
    public static string TextOf(string name)
    {
        var go = Find(name);
        return go == null ? null : (go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>())?.text;
    }

    /// <summary>The active object with that name; "NAME#2" is the second one, in hierarchy order.</summary>
    public static GameObject Find(string name)
    {
        var index = 1;
        var hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        return ActiveObjects().Where(o => o.name == name).Skip(index - 1).FirstOrDefault();
    }

    private static IEnumerable<GameObject> ActiveObjects()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject);
    }

    private static void List()
    {
        foreach (var go in ActiveObjects())
        {
            var text = go.GetComponent<Text>();
            Print(go.name + (text != null && text.text != "" ? ": " + text.text : ""));
        }
    }

    private static void Watch()
    {
        var box = GameObject.Find("NotificationBox");
        var now = box == null ? "" : (box.GetComponentInChildren<Text>()?.text ?? "");
        if (now != notification && now != "") Print("notification: " + now);
        notification = now;

        var open = ActiveObjects().Where(o => o.name.EndsWith("Dialog") || o.name.EndsWith("Dialog(Clone)")).ToList();
        foreach (var d in open.Where(d => !dialogs.Contains(d))) Print("dialog opened: " + d.name);
        foreach (var d in dialogs.Where(d => !open.Contains(d))) Print("dialog closed: " + d.name);
        dialogs.Clear();
        dialogs.UnionWith(open);
    }

    private static void Print(string line)
    {
        EngineHost.Output(line);
    }
}
