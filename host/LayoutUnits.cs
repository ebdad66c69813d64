/*
 * Registers the prefabs for fighters, heroes, effects and the platoo. Each factory builds its
 * object from sprite children, physics components and, last, the game script. Fighter prefabs come
 * from FighterInfo: one per distinct prefab name over all FighterType values, so types that share
 * a name share one prefab. Heroes come from a fixed name list.
 */
using System;
using System.Linq;
using UnityEngine;

public static partial class Layout
{
    static void RegisterUnits()
    {
        // Builds a controller that holds only named clips with lengths, one per pair.
        RuntimeAnimatorController Clips(params (string name, float length)[] clips) =>
            new RuntimeAnimatorController { animationClips = clips.Select(c => new AnimationClip { name = c.name, length = c.length }).ToArray() };
        GameObject Sprite(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
        {
            var go = Obj(name, parent, x, y, tag);
            Add<SpriteRenderer>(go);
            return go;
        }
        void Prefab(string path, Func<GameObject> build) => EngineHost.RegisterPrefab(path, build);
        // Effect makes a blank sprite registered under Prefabs/Effects/ plus the name. It runs
        // extra before adding T, so extra's components already exist when T is attached.
        void Effect<T>(string name, Action<GameObject> extra = null) where T : Component =>
            Prefab("Prefabs/Effects/" + name, () => { var go = Sprite(name); extra?.Invoke(go); Add<T>(go); return go; });

        // Fighters and creeps (tag Figther, one collider, rigidbody, Fighter): child 0 health bar, child 1 upgrade icon slots
        foreach (var prefabName in Enum.GetValues(typeof(FighterType)).Cast<FighterType>()
                     .Select(t => FighterInfo.GetFighterInfo(t).prefabName).Distinct())
        {
            // The factory reads name whenever it runs, after the loop has moved on. The name sets
            // the path, the object name and the collider size.
            var name = prefabName;
            Prefab("Prefabs/Units/" + name, () =>
            {
                var go = Sprite(name, null, 0, 0, "Figther");
                Add<Animator>(go, a => a.runtimeAnimatorController = Clips(("FighterFightAnimation", 0.25f), ("FighterDieAnimation", 0.3f)));
                Add<Rigidbody2D>(go, r => r.constraints = RigidbodyConstraints2D.FreezeRotation);
                // GolemFighter gets a collider radius of 0.25; every other fighter gets 0.12.
                Add<CircleCollider2D>(go, c => c.radius = name == "GolemFighter" ? 0.25f : 0.12f);
                Sprite("Healthbar", go, -0.2f, 0.25f);
                var slots = Obj("UpgradeSlots", go, 0, -0.25f);
                // Six slots from x = -0.25 to 0.25 in steps of 0.1 (i = 5 gives -0.25 + 0.5 =
                // 0.25).
                for (var i = 0; i < 6; i++) Sprite("Slot" + i, slots, -0.25f + 0.1f * i, 0);
                Add<Fighter>(go);
                return go;
            });
        }
        Prefab("Prefabs/Units/Bird", () => { var go = Sprite("Bird"); Add<Bird>(go); return go; });

        // Heroes (tag Hero): child 0 health bar, child 1 kill-progress bar, children 2-6 the enemy's skill icons
        foreach (var heroName in new[] { "HeroWingedDeath", "HeroMage", "HeroGnu", "HeroMinion", "HeroDisciple", "HeroBoss",
                     "HeroConfusion", "HeroStatueEnemy", "HeroStatuePlayer", "HeroDota" })
        {
            var name = heroName;
            Prefab("Prefabs/Heroes/" + name, () =>
            {
                var go = Sprite(name, null, 0, 0, "Hero");
                Add<Animator>(go, a => a.runtimeAnimatorController = Clips(("HeroDieAnimation", 1.2f)));
                // FreezeAll stops physics from moving or rotating a hero, while fighters freeze
                // only rotation.
                Add<Rigidbody2D>(go, r => r.constraints = RigidbodyConstraints2D.FreezeAll);
                Add<CircleCollider2D>(go, c => c.radius = 0.4f);
                Sprite("Healthbar", go, -0.5f, 0.55f);
                Sprite("Skillbar", go, -0.5f, 0.45f);
                // Five icons from x = -0.4 to 0.4 in steps of 0.2, following Healthbar and
                // Skillbar as children 2 to 6.
                for (var i = 0; i < 5; i++) Sprite("SkillIcon" + i, go, -0.4f + 0.2f * i, -0.5f);
                Add<Hero>(go);
                return go;
            });
        }

        // Effects: each script on a blank sprite; the ballista bolt finds its victims by trigger
        Effect<Arrow>("Arrow");
        Effect<BalistaArrowScript>("BalistaArrow", go =>
        {
            // A thin 0.1 by 0.4 trigger, with the Rigidbody2D added next.
            Add<BoxCollider2D>(go, c => { c.size = new Vector2(0.1f, 0.4f); c.isTrigger = true; });
            Add<Rigidbody2D>(go);
        });
        Effect<Burn>("Burn");
        Effect<CanonScript>("Canon");
        Effect<CorpseScript>("Corpse");
        Effect<FireCrossScript>("CrossAttack");
        Effect<FlameScript>("Fireball");
        Effect<HealingScript>("Healing");
        Effect<LightingBoltScript>("LightingBolt");
        Effect<ShieldScript>("Shield");
        Effect<SoulsplodeScript>("Soulsplode");
        Effect<StonesScript>("Stones");
        Effect<SwordScript>("Sword");
        Effect<ThunderScript>("Thunder");
        Effect<WhirlwindScript>("Whirlwind");
        Effect<BeeSpawn>("BeeSpawn", go => Add<Animator>(go, a => a.runtimeAnimatorController = Clips(("BeeSpawnSpawn", 0.4f))));
        // CreepInfo is only a sprite, with no script.
        Prefab("Prefabs/Effects/CreepInfo", () => Sprite("CreepInfo"));

        // An empty platoo, tapped through its own collider; the unit built on it becomes its child 0
        Prefab("Prefabs/Platoo", () =>
        {
            var go = Sprite("Platoo", null, 0, 0, "Platoo");
            // A 0.6 by 0.6 collider is what makes the platoo tappable.
            Add<BoxCollider2D>(go, c => c.size = new Vector2(0.6f, 0.6f));
            Add<Platoo>(go);
            return go;
        });
    }
}
