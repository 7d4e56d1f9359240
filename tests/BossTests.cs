/*
 * xUnit tests that give each test a fresh scene from Program.BuildScene and play it in 0.02 s
 * frames through SceneRunner. Some tests play time and read the order of animations that Run
 * collects. Others stop the boss's cycle and start one attack coroutine by hand, or call HitDam,
 * Spawn or KillEnemy directly. Score and the clock are static and are not reset, so the score test
 * compares against the value it reads first.
 */
using UnityEngine;
using Xunit;

// One class: the scene is static, so the tests run one after another.
public class BossTests
{
    private readonly Boss1Controller _boss = Program.BuildScene();

    /// <summary>
    /// One frame runs first, so the boss has had Start and one Update before any test body.
    /// </summary>
    public BossTests() => Run(Program.Frame);

    // Plays the given time; returns the boss's animations in the order they started.
    private string Run(float seconds)
    {
        string seen = "";
        for (float t = 0; t < seconds; t += Program.Frame)
        {
            SceneRunner.Step(Program.Frame);
            // A name is added only when it differs from the last one added, so an animation that
            // holds for several frames counts once.
            if (!seen.EndsWith(_boss.Ani.AnimationName + " "))
                seen += _boss.Ani.AnimationName + " ";
        }
        return seen;
    }

    private static Transform[] Children(Component parent) => parent.transform.Cast<Transform>().ToArray();

    /// <summary>
    /// Copies keep their template's name, and despawned, inactive copies are counted too.
    /// </summary>
    private static Transform[] Effects(string prefab) => Children(EffectManager.Instance.Spawner).Where(t => t.gameObject.name == prefab).ToArray();

    [Fact]
    public void EnteringSetsUpLasersBarAndHp()
    {
        Assert.False(Program.Laser(_boss.LaserLeft).gameObject.activeSelf || Program.Laser(_boss.LayerRight).gameObject.activeSelf);
        Assert.Equal((_boss.transform, 1000f, 1000f), (_boss.HpBar.transform.parent, _boss.Hp, _boss.CurHp));
    }

    [Fact]
    public void AttackCycleWalksPunchesAndFollowsThePhases()
    {
        Assert.Equal("IdleUp Move RightAttack Overload ", Run(13));
        Assert.InRange(Player.Instance.transform.position.x - _boss.transform.position.x, 0, _boss.RangAttack);
        // HitDam subtracts, so CurHp drops to 699 here and to 399 with the next 300; a laser must
        // start only after that second hit.
        _boss.HitDam(301);
        string phase2 = Run(16);
        Assert.Contains("CallEnemies", phase2);
        Assert.DoesNotContain("Laser", phase2);
        _boss.HitDam(300);
        Assert.Contains("StartLaser", Run(12));
    }

    [Fact]
    public void PunchesHurtAPlayerInReachOnceEach()
    {
        Run(11);
        // That is 80 below the starting 1000, after 11 s of the cycle.
        Assert.Equal(920, Player.Instance.Hp);
        // The left hand touches only a player up to 5 to the boss's left, and the player stands to
        // its right, so HP stays the same.
        _boss.AttackLeftHand();
        Run(1.1f);
        Assert.Equal(920, Player.Instance.Hp);
        // Among the boss's children only the hands carry colliders, and none may still be on.
        Assert.DoesNotContain(Children(_boss), t => t.GetComponent<Collider2D>() && t.gameObject.activeSelf);
    }

    [Fact]
    public void SummonBringsOneWaveNearTheBoss()
    {
        _boss.StopAttack();
        _boss.StartCoroutine(_boss.Summon());
        Run(1.5f);
        Assert.Single(Children(EnemyManager.Instance));
        Run(3);
        Transform[] enemies = Children(EnemyManager.Instance), appear = Children(EffectManager.Instance.Spawner);
        Assert.Contains(_boss.Data, wave => wave.SequenceEqual(enemies.Select(e => (int)e.GetComponent<Enemy>().EType)));
        Assert.All(enemies, e => Assert.InRange(e.position.x - _boss.transform.position.x, -6, 6));
        Assert.Equal(enemies.Select(e => e.position.x), appear.Select(a => a.position.x));
        // The ground's top is at y -1, so the appear effects must sit on it within 0.01.
        Assert.All(appear, a => Assert.InRange(a.position.y, -1.01f, -1));
    }

    [Fact]
    public void LaserSweepsMirrorOrShareTheAngleThenStop()
    {
        LineRenderer left = Program.Laser(_boss.LaserLeft), right = Program.Laser(_boss.LayerRight);
        // Gives the end's offset from the start, with x optionally negated. Both holders sit 3 up,
        // so the end's y compares directly. ToString rounds to two decimals.
        string Beam(LineRenderer line, float mirror = 1) => new Vector3((line.GetPosition(1).x - line.GetPosition(0).x) * mirror, line.GetPosition(1).y).ToString();
        bool On() => left.gameObject.activeSelf || right.gameObject.activeSelf;
        _boss.StopAttack();
        _boss.StartCoroutine(_boss.LaserAttackStyle1());
        Run(1);
        // A mirrored x means opposite angles, since Boss1Lazer sets the end's x from the sine of
        // the angle.
        Assert.Equal(Beam(left, -1), Beam(right));
        Run(16);
        Assert.True(On());
        Run(2);
        // Style 1 is still on at 17 s and off by 19 s; style 2 is on at 26.5 s and off by 28 s.
        Assert.False(On());
        _boss.StartCoroutine(_boss.LaserAttackStyle2());
        Run(1);
        Assert.Equal(Beam(left), Beam(right));
        Run(25.5f);
        Assert.True(On());
        Run(1.5f);
        Assert.False(On());
    }

    [Fact]
    public void HitShowsOnTheBarAsANumberAFlashAndASound()
    {
        Color Flash() => _boss.AniControl.Render.material.GetColor("_Black");
        var log = new StringWriter();
        Console.SetOut(log);
        _boss.HitDam(12.7f);
        Assert.Contains("sound EnemyTakeHit", log.ToString());
        // A hit of 12.7 out of 1000 leaves a fill of 0.9873 and one number reading -12.
        Assert.Equal((987.3f / 1000, "-12"), (_boss.HpBar.Fill.localScale.x, Children(ItemManager.Instance).Single().GetComponent<TextMesh>().text));
        Run(0.1f);
        Assert.NotEqual(Color.black, Flash());
        Run(0.12f);
        // The flash shows at 0.1 s and is gone by 0.22 s.
        Assert.Equal(Color.black, Flash());
    }

    [Fact]
    public void DeathBlastsThenRemovesTheBossAndScores()
    {
        Run(1.9f);
        int score = GameController.Score;
        _boss.HitDam(1000);
        // Only IdleUp plays in the 2.6 s after the lethal hit.
        Assert.Equal("IdleUp ", Run(2.6f));
        Vector3 center = _boss.Center.position;
        Assert.Equal(5, Effects("EDieEffect1").Count(b => Math.Abs(b.position.x - center.x) <= 2 && Math.Abs(b.position.y - center.y) <= 2));
        Assert.Equal((false, false, false, score + 100, 1), (_boss.IsLive, _boss.gameObject.activeSelf, EnemyManager.Instance.EnemySpawner.IsSpawned(_boss.transform), GameController.Score, Effects("BDieEffect").Length));
    }

    [Fact]
    public void PooledBossComesBackFull()
    {
        _boss.HitDam(1000);
        Run(2.6f);
        Assert.Same(_boss.transform, EnemyManager.Instance.EnemySpawner.Spawn(Program.BossPrefab));
        Assert.Equal((1000f, 1f, "IdleUp"), (_boss.CurHp, _boss.HpBar.Fill.localScale.x, _boss.Ani.AnimationName));
    }

    [Fact]
    public void EnemyDiesOnceWithTheEffectOfItsIndex()
    {
        GameController.NumberOfEnermyOfWave = 3;
        Enemy enemy = EnemyManager.Instance.SpawnEnemy(0).GetComponent<Enemy>();
        enemy.HitDam(30);
        Assert.Equal(70, enemy.CurHp);
        enemy.HitDam(70);
        enemy.HitDam(10);
        enemy.KillEnemy();
        Assert.False(enemy.IsLive);
        Assert.Single(Effects("EDieEffect1"));
        EnemyManager.Instance.SpawnEnemy(3).GetComponent<Enemy>().KillEnemy();
        Assert.Single(Effects("EDieEffect2"));
        EnemyManager.Instance.SpawnEnemy(4).GetComponent<Enemy>().KillEnemy();
        // Indexes 0, 3 and 4 give effects 1, 2 and 3, and the three deaths take the wave count
        // from 3 to 0.
        Assert.Equal((1, 0), (Effects("EDieEffect3").Length, GameController.NumberOfEnermyOfWave));
    }
}
