using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh: empty prefs kept in memory, no scene objects, the host's
/// layout registered, and what the player would see collected in Seen.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Seen = new List<string>();

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.PrefsPath = null;
        EngineHost.Output = Seen.Add;
        FirebaseAnalytics.Logged.Clear();
        UnityEngine.Random.InitState(7);
        Layout.Register();
        Screen.width = 1080;
        Screen.height = 1920;
    }

    /// <summary>Opens a scene as the editor would and runs its first frame.</summary>
    protected static void Open(string scene) => Player.OpenScene(scene);

    /// <summary>Saves the level a match plays, as the level map's Fight button does.</summary>
    protected static void PlayLevel(Level level, string scene = "Game")
    {
        UserSettings.SetEnemy(LevelInfo.GetLevelInfo(level));
        Open(scene);
    }

    /// <summary>Builds a fighter from its prefab as the skills and the undead mage do, and runs its first frame.</summary>
    protected static Fighter Spawn(FighterType type, int team, float x, float y, params UpgradeType[] upgrades)
    {
        var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Units/" + FighterInfo.GetFighterInfo(type).prefabName));
        go.transform.position = new Vector3(x, y, 0);
        var fighter = go.GetComponent<Fighter>();
        fighter.InitUnit(Player.Find("InstanceManager").GetComponent<InstanceManager>(), team, true, type, new List<UpgradeType>(upgrades));
        Player.Frame();
        return fighter;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.Output = Console.WriteLine;
        // A script that throws in a frame breaks the job even where the test's own checks pass.
        Assert.DoesNotContain(Seen, l => l.StartsWith("exception"));
    }
}
