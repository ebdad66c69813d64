/*
 * Spawns waves of creeps for one team and lane from a fixed table of levels. A new wave appears
 * only once every creep of the previous wave is gone. Each check that finds the wave gone advances
 * level, even after the table runs out and nothing more spawns. Each creep is a fighter prefab
 * with its Fighter component and first two children removed, frozen in place, and given a
 * CreepInfo effect. It is then made into a Golem and added to the shared lists. Income and cost
 * are running totals that only grow.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreepSpawn : MonoBehaviour
{
    internal List<GameObject> creeps = new List<GameObject>();

    /// <summary>
    /// Each row is one wave, indexed by level. Rows hold one to three entries, matching the layouts
    /// SetCreepPosition handles.
    /// </summary>
    internal FighterType[][] Levels =
    {
        new FighterType[] { FighterType.Bat },
        new FighterType[] { FighterType.Bat, FighterType.Bat },
        new FighterType[] { FighterType.BloodyEye },
        new FighterType[] { FighterType.Bat, FighterType.Bat, FighterType.Bat },
        new FighterType[] { FighterType.Scorpion },
        new FighterType[] { FighterType.BloodyEye, FighterType.Bat, FighterType.Bat },
        new FighterType[] { FighterType.Scorpion, FighterType.BloodyEye, FighterType.Bat },
        new FighterType[] { FighterType.SpiderCrap },
        new FighterType[] { FighterType.Bat, FighterType.SpiderCrap, FighterType.Bat },
        new FighterType[] { FighterType.BloodyEye, FighterType.SpiderCrap, FighterType.BloodyEye },
        new FighterType[] { FighterType.Golem },
        new FighterType[] { FighterType.SpiderCrap, FighterType.Bat, FighterType.SpiderCrap },
        new FighterType[] { FighterType.Golem, FighterType.Bat, FighterType.BloodyEye },
        new FighterType[] { FighterType.Golem, FighterType.BloodyEye, FighterType.Scorpion },
        new FighterType[] { FighterType.Golem, FighterType.Scorpion, FighterType.SpiderCrap },
        new FighterType[] { FighterType.Golem, FighterType.Bat, FighterType.Golem }
    };

    /// <summary>
    /// Index of the next row of Levels to spawn.
    /// </summary>
    internal int level = 0;
    internal int income = 0;
    internal int cost = 0;

    public int Team;
    public int Lane;

    private Transform spawnTransform;

    public void IncreaseIncome(int v)
    {
        income += v;
    }

    public void IncreaseCost(int v)
    {
        cost += v;
    }

    public void SpawnCreep(InstanceManager instances, LevelInfo levelInfo)
    {
        // Cached here because SetCreepPosition reads spawnTransform, so this must be set before
        // that call.
        spawnTransform = transform;

        // Destroyed creeps compare equal to null in Unity, so this holds once the whole previous
        // wave is gone. It also holds for the empty list, so the first call spawns level 0.
        if (creeps.All(c => c == null))
        {
            // A fresh list keeps destroyed entries from piling up.
            creeps = new List<GameObject>();
            if (level < Levels.Length)
            {
                int size = Levels[level].Length;
                for (int i = 0; i < size; i++)
                {
                    FighterInfo info = FighterInfo.GetFighterInfo(Levels[level][i]);
                    GameObject creep = (GameObject)Instantiate(Resources.Load("Prefabs/Units/" + info.prefabName));
                    Transform creepTransform = creep.transform;
                    SetCreepPosition(creepTransform, size, i, levelInfo);
                    // Freezing all constraints keeps the creep from moving or rotating under
                    // physics.
                    creep.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                    Destroy(creep.GetComponent<Fighter>());
                    // Destroy is deferred until the end of the frame, so GetChild(0) below still
                    // returns the original first child even though child 1 is destroyed first.
                    Destroy(creepTransform.GetChild(1).gameObject);
                    Destroy(creepTransform.GetChild(0).gameObject);
                    GameObject creepInfo = (GameObject)Instantiate(Resources.Load("Prefabs/Effects/CreepInfo"), creepTransform);
                    // Sets the effect's vertical offset by creep type. Types not listed keep the
                    // prefab's position.
                    switch (info.type)
                    {
                        case FighterType.Golem:
                            creepInfo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                            break;
                        case FighterType.Bat:
                        case FighterType.Bee:
                        case FighterType.BloodyEye:
                        case FighterType.Scorpion:
                        case FighterType.SpiderCrap:
                            creepInfo.transform.localPosition = new Vector3(0.0f, -0.15f, 0.0f);
                            break;
                        case FighterType.Rat:
                            creepInfo.transform.localPosition = new Vector3(0.0f, -0.2f, 0.0f);
                            break;
                    }
                    // In Dota layouts, creeps right of x = 0 are turned to -90 degrees and all
                    // others to 90. Their info effects are turned the same way.
                    if (levelInfo.IsDota())
                    {
                        if (creepTransform.position.x > 0)
                        {
                            creepTransform.rotation = Quaternion.Euler(0f, 0f, -90);
                            creepInfo.transform.rotation = Quaternion.Euler(0f, 0f, -90);
                        }
                        else
                        {
                            creepTransform.rotation = Quaternion.Euler(0f, 0f, 90);
                            creepInfo.transform.rotation = Quaternion.Euler(0f, 0f, 90);
                        }
                    }
                    // Every creep gets the Golem tag and a Golem component, whatever its fighter
                    // type.
                    creep.tag = "Golem";
                    Golem golem = creep.AddComponent<Golem>();
                    golem.Setup(info, Team, this);
                    golem.lane = Lane;
                    golem.isGolem = true;
                    // Team 0 creeps are set to 180 degrees, which overrides the Dota rotation
                    // above, and are lowered by 0.2.
                    if (Team == 0)
                    {
                        creepTransform.eulerAngles = new Vector3(0, 0, 180);
                        Vector3 position = creepTransform.position;
                        creepTransform.position = new Vector3(position.x, position.y - 0.2f, position.z);
                    }
                    creeps.Add(creep);
                    instances.golems.Add(golem);
                    instances.units.Add(golem);
                }
            }
            // Runs on every call that finds the wave gone, including calls past the last row.
            level++;
        }
    }

    /// <summary>
    /// Computes an offset (x, y) from the wave size and index. Dota applies it as given, and other
    /// layouts swap the axes. Example: the second of three creeps has x = -0.2 and y = 0, so it
    /// lands at spawn.x - 0.2 in Dota and at spawn.y - 0.2 otherwise.
    /// </summary>
    private void SetCreepPosition(Transform creepTransform, int creepSize, int index, LevelInfo levelInfo)
    {
        float y = 0;
        float x = 0;

        // A lone creep sits 0.1 off centre, a pair sits 0.4 apart across, and a trio forms a
        // triangle. Any other size gets no offset.
        if (creepSize == 1)
        {
            x += 0.1f;
        }
        else if (creepSize == 2)
        {
            switch (index)
            {
                case 0:
                    x += 0.05f;
                    y -= 0.2f;
                    break;
                case 1:
                    x += 0.05f;
                    y += 0.2f;
                    break;
            }
        }
        else if (creepSize == 3)
        {
            switch (index)
            {
                case 0:
                    x += 0.2f;
                    y -= 0.2f;
                    break;
                case 1:
                    x -= 0.2f;
                    break;
                case 2:
                    x += 0.2f;
                    y += 0.2f;
                    break;
            }
        }
        // Relies on spawnTransform, which SpawnCreep sets before calling this.
        Vector3 position = spawnTransform.position;

        if (levelInfo.IsDota())
        {
            creepTransform.position = new Vector3(position.x + x, position.y + y, position.z);
        }
        else
        {
            creepTransform.position = new Vector3(position.x + y, position.y + x, position.z);
        }
    }
}
