using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs that the engine's editor would hold, as plain builder code: for each one
/// just the objects that the scripts look up or bind. Art, sounds and animations stay blank.
/// </summary>
public static partial class Layout
{
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

    /// <summary>Registers every scene and prefab and hands the scene builder to the engine.</summary>
    public static void Register()
    {
        if (Scenes.Count > 0) return;
        RegisterMenus();
        RegisterGameScenes();
        RegisterGameDialogs();
        RegisterUnits();
        EngineHost.SceneBuilder = name =>
        {
            if (Scenes.TryGetValue(name, out var build)) build();
            else EngineHost.Output("no scene named " + name);
        };
    }

    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Button Btn(string name, GameObject parent, UnityAction onClick = null, string text = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (text != null) Label(name + "Text", go, text);
        return b;
    }

    /// <summary>Registers the dialog prefab "Prefabs/Dialogs/NAME": a root named NAME that build fills.</summary>
    public static void Dialog(string name, Action<GameObject> build)
    {
        EngineHost.RegisterPrefab("Prefabs/Dialogs/" + name, () =>
        {
            var root = Obj(name);
            build(root);
            return root;
        });
    }
}
