// The start, in the Unity host's place: builds the scene, plays the fight and prints what changes.
using System.Reflection;
using PathologicalGames;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Entry point that stands in for the Unity host, plus the scene-building helpers the tests reuse.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per frame; 50 frames make one second, which Main relies on when it turns frame
    /// numbers into the seconds of the shot table.
    /// </summary>
    public const float Frame = 0.02f;
    public static Transform BossPrefab;

    /// <summary>
    /// Rebuilds the scene from empty and returns the live boss. Objects made here are active, so
    /// each manager's Awake runs as its component is added and sets Instance at once. Templates are
    /// switched off, so their scripts wake only in the copies the pools spawn.
    /// </summary>
    public static Boss1Controller BuildScene()
    {
        SceneRunner.Clear();
        // The ground is centred at y -1.5 and is 1 high, so its top is at y -1; layer 8 is the one
        // the GroundCheck mask 1 << 8 selects.
        Box(Add<Transform>("Ground", null, 0, -1.5f), 200, 1).gameObject.layer = 8;
        Box(Add<Player>("Player", null, 10), 1, 2).GetComponent<Player>().Hp = 1000;
        SoundController sounds = Add<AudioSource>("SoundController").gameObject.AddComponent<SoundController>();
        sounds.EnemyDie = new AudioClip { name = "EnemyDie" };
        sounds.EnemyTakeHit = new AudioClip { name = "EnemyTakeHit" };
        EffectManager effects = Add<EffectManager>("EffectManager");
        effects.Spawner = Add<SpawnPool>("EffectPool");
        effects.EDieEffect1 = Prefab("EDieEffect1");
        effects.EDieEffect2 = Prefab("EDieEffect2");
        effects.EDieEffect3 = Prefab("EDieEffect3");
        effects.BDieEffect = Prefab("BDieEffect");
        // One appear template per enemy type, in declaration order, so slot (int)type holds the
        // effect named for that type.
        effects.AppearEffects = Enum.GetNames<EnemyType>().Select(type => Prefab("Appear" + type)).ToArray();
        Add<ItemManager>("ItemManager").HpUp = Prefab("HpUp");
        // Works only because ItemManager's Awake already set Instance when the component was
        // added; the TextMesh is where SpawnHpUp writes the number.
        ItemManager.Instance.HpUp.gameObject.AddComponent<TextMesh>();
        EnemyManager enemies = Add<EnemyManager>("EnemyManager");
        enemies.EnemySpawner = Add<SpawnPool>("EnemyPool");
        enemies.EnemyHpBar = Prefab("EnemyHpBar").gameObject;
        enemies.EnemyHpBar.AddComponent<EnemyHpBar>().Fill = Add<Transform>("Fill", enemies.EnemyHpBar.transform);
        // Slot i holds the template for the type whose value is i, with a matching EnemyIndex and
        // 100 HP, so SpawnEnemy(3) gives an Enemy3.
        enemies.Enemies = Enum.GetValues<EnemyType>().Select(type =>
        {
            Enemy enemy = Prefab(type.ToString()).gameObject.AddComponent<Enemy>();
            (enemy.EType, enemy.EnemyIndex, enemy.Hp) = (type, (int)type, 100);
            return enemy.transform;
        }).ToArray();

        BossPrefab = Prefab("Boss1");
        Boss1Controller boss = BossPrefab.gameObject.AddComponent<Boss1Controller>();
        boss.Hp = 1000;
        boss.Center = Add<Transform>("Center", BossPrefab, 0, 2);
        boss.LaserLeft = Add<Transform>("LaserLeft", BossPrefab, -1, 3);
        boss.LayerRight = Add<Transform>("LayerRight", BossPrefab, 1, 3);
        boss.LayerTemplate = Add<LineRenderer>("LayerTemplate", BossPrefab).gameObject;
        boss.LayerTemplate.AddComponent<Boss1Lazer>();
        // The MeshRenderer is added before any copy is made, so EnemyAnimation.Awake in the
        // spawned copy finds it.
        boss.Ani = Add<SkeletonAnimation>("Ani", BossPrefab);
        boss.Ani.gameObject.AddComponent<MeshRenderer>();
        boss.AniControl = boss.Ani.gameObject.AddComponent<EnemyAnimation>();
        // Durations are in seconds; the two attacks raise their hand event once the animation's
        // clock passes 0.5 s.
        boss.Ani.Skeleton.Data.AddRange(new[]
        {
            new Animation("IdleUp", 1), new Animation("Move", 0.8f), new Animation("Overload", 1), new Animation("CallEnemies", 1.5f),
            new Animation("RightAttack", 1, new Event(0.5f, new EventData("AttackRightHand"))),
            new Animation("LeftAttack", 1, new Event(0.5f, new EventData("AttackLeftHand"))),
            new Animation("StartLaser", 1), new Animation("LaserAttack", 0.5f), new Animation("EndLaser", 1)
        });
        // Private serialized fields, set as the inspector does; hands reach within RangAttack.
        foreach ((string field, object value) in new (string, object)[] { ("_leftHandCollision", Hand(boss, -2.5f)), ("_rightHandCollision", Hand(boss, 2.5f)), ("GroundCheck", (LayerMask)(1 << 8)) })
            typeof(Boss1Controller).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boss, value);
        // Spawning switches a copy on, which wakes its scripts; the template itself stays
        // inactive.
        return enemies.EnemySpawner.Spawn(BossPrefab).GetComponent<Boss1Controller>();
    }

    public static void Main()
    {
        Boss1Controller boss = BuildScene();
        // The player's shots: second, damage.
        var shots = new Dictionary<int, float> { [5] = 150.5f, [9] = 155.5f, [20] = 150.7f, [27] = 160.2f, [86] = 200.9f, [88] = 200 };
        // Empty at first, so the first frame prints every line.
        string[] last = { };
        LineRenderer left = Laser(boss.LaserLeft), right = Laser(boss.LayerRight);
        for (int frame = 1; boss.gameObject.activeSelf; frame++)
        {
            SceneRunner.Step(Frame);
            // Shots land only on whole seconds: frame 250 gives 250 / 50 = 5, which fires the
            // 150.5 shot.
            if (frame % 50 == 0 && shots.TryGetValue(frame / 50, out float damage))
                boss.HitDam(damage);
            // The laser line is filled only every 150 frames (3 s) while the left beam is on;
            // otherwise it is empty and skipped. Listing the children of the enemy manager and the
            // effect pool shows spawns and moves.
            string[] now = new[]
            {
                $"boss {boss.Ani.AnimationName} at x {boss.transform.position.x:0}", $"boss HP {boss.CurHp:0.#}, bar {boss.HpBar.Fill.localScale.x:0.000}",
                $"player HP {Player.Instance.Hp}", $"score {GameController.Score}",
                left.gameObject.activeSelf && frame % 150 == 0 ? $"lasers end at {left.GetPosition(1)} and {right.GetPosition(1)}" : ""
            }.Concat(EnemyManager.Instance.transform.Cast<Transform>().Concat(EffectManager.Instance.Spawner.transform.Cast<Transform>()).Select(t => $"{t.gameObject.name} at {t.position}")).ToArray();
            // Except prints only lines that were absent from the previous frame, and each only
            // once, so an unchanged status is not repeated.
            foreach (string change in now.Except(last).Where(change => change != ""))
                Console.WriteLine($"{Time.time,7:0.00}  {change}");
            last = now;
        }
    }

    /// <summary>
    /// Single throws unless the holder has exactly one child.
    /// </summary>
    public static LineRenderer Laser(Transform holder) => holder.Cast<Transform>().Single().GetComponent<LineRenderer>();

    /// <summary>
    /// The object is parented first, so x and y are local to the parent. For Transform,
    /// GetComponent finds the object's own transform and adds nothing. A script added under an
    /// active parent wakes at once.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y);
        return made.GetComponent<T>() ?? made.AddComponent<T>();
    }

    /// <summary>
    /// An inactive root object: its scripts stay off, and only the copies spawned from it run.
    /// </summary>
    private static Transform Prefab(string name)
    {
        Transform prefab = Add<Transform>(name);
        prefab.gameObject.SetActive(false);
        return prefab;
    }

    private static BoxCollider2D Box(Component owner, float width, float height)
    {
        BoxCollider2D box = owner.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// A 4 by 2 trigger centred at offset x covers 2.5 ± 2 from the boss. Against the player's
    /// 1-wide box it touches when the player's centre is 0 to 5 to that side. Boss is set so the
    /// trigger can report to it.
    /// </summary>
    private static GameObject Hand(BossController boss, float x)
    {
        BossAttackTrigger hand = Add<BossAttackTrigger>("Hand", boss.transform, x, 0);
        hand.Boss = boss;
        Box(hand, 4, 2).isTrigger = true;
        return hand.gameObject;
    }
}
