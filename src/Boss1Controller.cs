/*
 * Runs a boss through a looping attack script, driven by Spine animations and waits based on clip
 * lengths, that grows longer as the health ratio falls. Awake turns one laser template into two
 * beams and links Spine events to the hand hit objects, which Punch switches off again. Move
 * closes the horizontal gap to the player before each attack. The laser routines sweep both beams
 * frame by frame, and Summon starts a spawning coroutine that runs alongside the script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Boss1Controller : BossController
{
    [Header("Data")]
    public List<List<int>> Data;

    [Header("UI References")]
    public GameObject LayerTemplate;
    public Transform LaserLeft;
    public Transform LayerRight;
    public SkeletonAnimation Ani;
    [HideInInspector]
    public MeshRenderer Render;
    public Transform Anchor1;
    public Transform Anchor2;
    private Boss1Lazer _lazer1;
    private Boss1Lazer _lazer2;
    [Header("Attack refercences"), SerializeField]
    private GameObject _leftHandCollision;
    [SerializeField]
    private GameObject _rightHandCollision;
    [Header("Other")]
    public float RangAttack = 4;
    public float TargetScale = 1.5f;

    public override void Awake()
    {
        base.Awake();
        // The template itself becomes the left beam, and it gets world-space lines before it is
        // cloned, so the right beam copies that setting.
        LayerTemplate.transform.SetParent(LaserLeft);
        LayerTemplate.transform.localPosition = Vector3.zero;
        _lazer1 = LayerTemplate.GetComponent<Boss1Lazer>();
        _lazer1.GetComponent<LineRenderer>().useWorldSpace = true;
        _lazer2 = Instantiate(LayerTemplate, LayerRight, LayerRight).GetComponent<Boss1Lazer>();
        _lazer2.transform.localPosition = Vector3.zero;
        _lazer1.gameObject.SetActive(false);
        _lazer2.gameObject.SetActive(false);
        Render = Ani.GetComponent<MeshRenderer>();
        // Spine events named after the two hand methods switch on the matching hand hit object, so
        // the punch clips decide when a hit can land. Other event names are ignored.
        Ani.AnimationState.Event += (entry, e) =>
        {
            if (e.Data.Name == nameof(AttackLeftHand))
                AttackLeftHand();
            else if (e.Data.Name == nameof(AttackRightHand))
                AttackRightHand();
        };
        InitData();
    }

    private void InitData()
    {
        Data = new List<List<int>>()
        {
           new List<int>()
           {
               0,0,0,0
           },
           new List<int>()
           {
               4,0,0
           },
           new List<int>()
           {
               4,4,
           },
           new List<int>()
           {
               4,0,0,0
           },
        };
    }

    public override IEnumerator Attack()
    {
        _leftHandCollision.SetActive(false);
        _rightHandCollision.SetActive(false);
        // Each phase is checked only at the start of a cycle, so a cycle always finishes before
        // the boss moves on. With the Hp of 1000 set in Start and CurHp at 650, the ratio is 0.65,
        // which skips this loop and enters the next.
        while (CurHp / Hp >= 0.7f)
        {
            yield return Idle();
            yield return Move();
            yield return Punch();
            yield return Move();
            yield return Punch();
            yield return Overload();
        }
        while (CurHp / Hp >= 0.4f)
        {
            yield return Idle();
            yield return Move();
            yield return Punch();
            yield return Move();
            yield return Summon();
            yield return Overload();
        }
        // Death stops this coroutine, so this loop never exits.
        while (CurHp / Hp >= 0)
        {
            yield return Idle();
            yield return Move();
            yield return Punch();
            yield return Move();
            yield return Laser1();
            yield return Move();
            yield return Summon();
            yield return Laser2();
            yield return Overload();
        }

        yield return base.Attack();
    }

    public IEnumerator Idle()
    {
        Ani.loop = true;
        Ani.AnimationName = "IdleUp";
        yield return new WaitForSeconds(2);
    }
    public IEnumerator Move()
    {
        Ani.loop = true;
        Ani.AnimationName = "Move";
        // Walks one unit per second toward the player until the horizontal gap is within
        // RangAttack. If the gap is already in range, it returns without waiting a frame.
        while (Mathf.Abs(PlayerTrans.position.x - Trans.position.x) > RangAttack)
        {
            if (PlayerTrans.position.x < Trans.position.x)
            {
                Trans.Translate(Time.deltaTime * Vector3.left);
            }
            else
            {
                Trans.Translate(Time.deltaTime * Vector3.right);
            }
            yield return null;
        }
    }

    public IEnumerator Overload()
    {
        Ani.loop = true;
        Ani.AnimationName = "Overload";
        yield return new WaitForSeconds(2);
    }

    public IEnumerator Punch()
    {
        Ani.loop = false;
        // If the player is strictly to the right, RightAttack plays. If the player is level or to
        // the left, LeftAttack plays.
        if (PlayerTrans.position.x > transform.position.x)
        {
            Ani.AnimationName = "RightAttack";
        }
        else
        {
            Ani.AnimationName = "LeftAttack";
        }
        // Waits one second past the clip length, then closes any hit window the Spine events
        // opened.
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName) + 1);
        _leftHandCollision.SetActive(false);
        _rightHandCollision.SetActive(false);
    }

    public IEnumerator Laser1()
    {
        Ani.loop = false;
        Ani.AnimationName = "StartLaser";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
        Ani.loop = true;
        Ani.AnimationName = "LaserAttack";
        yield return LaserAttackStyle1();
        Ani.loop = false;
        Ani.AnimationName = "EndLaser";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
    }
    public IEnumerator Laser2()
    {
        Ani.loop = false;
        Ani.AnimationName = "StartLaser";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
        Ani.loop = true;
        Ani.AnimationName = "LaserAttack";
        yield return LaserAttackStyle2();
        Ani.loop = false;
        Ani.AnimationName = "EndLaser";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
    }

    public IEnumerator Summon()
    {
        Ani.loop = false;
        Ani.AnimationName = "CallEnemies";
        // Spawning runs on its own, so enemies keep arriving after this 2-second wait.
        // StopAttack's StopAllCoroutines also ends it.
        StartCoroutine(SpawnEnemies());
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Moves the angle from 60 down to -70 and then up to 70, at 15 per second, and turns at each
    /// bound. The loop stops at the second turn, after about 8.7 + 9.3 ≈ 18 seconds. The left beam
    /// gets the negated value, so the two beams mirror each other.
    /// </summary>
    public IEnumerator LaserAttackStyle1()
    {
        float startAngle = 60;
        int sign = 1;
        _lazer1.gameObject.SetActive(true);
        _lazer2.gameObject.SetActive(true);
        int count = 0;
        while (count <= 1)
        {
            startAngle -= 15 * sign * Time.deltaTime;
            _lazer2.UpdateLine(startAngle);
            _lazer1.UpdateLine(-startAngle);
            if (sign == 1)
            {
                if (startAngle <= -70)
                {
                    sign = -1;
                    count++;
                }
            }
            else
            {
                if (startAngle >= 70)
                {
                    sign = 1;
                    count++;
                }
            }
            yield return null;
        }
        _lazer1.gameObject.SetActive(false);
        _lazer2.gameObject.SetActive(false);

    }

    /// <summary>
    /// Uses the same sweep as LaserAttackStyle1, but both beams share one value and the sweep stops
    /// after three turns: 60 to -70, up to 70, then down to -70 again, about 27 seconds.
    /// </summary>
    public IEnumerator LaserAttackStyle2()
    {
        float startAngle = 60;
        int sign = 1;
        _lazer1.gameObject.SetActive(true);
        _lazer2.gameObject.SetActive(true);
        int count = 0;
        while (count <= 2)
        {
            startAngle -= 15 * sign * Time.deltaTime;
            _lazer2.UpdateLine(startAngle);
            _lazer1.UpdateLine(startAngle);
            if (sign == 1)
            {
                if (startAngle <= -70)
                {
                    sign = -1;
                    count++;
                }
            }
            else
            {
                if (startAngle >= 70)
                {
                    sign = 1;
                    count++;
                }
            }
            yield return null;
        }
        _lazer1.gameObject.SetActive(false);
        _lazer2.gameObject.SetActive(false);
    }

    private IEnumerator SpawnEnemies()
    {
        // The int overload of Random.Range excludes the maximum, so any row can be picked.
        List<int> enemies = Data[UnityEngine.Random.Range(0, Data.Count)];
		WaitForSeconds wait = new WaitForSeconds(1);
        for (int i = 0; i < enemies.Count; i++)
        {
            // The wait comes before each spawn, so a row of three enemies spawns at one, two and
            // three seconds.
            yield return wait;
            Enemy e = EnemyManager.Instance.SpawnEnemy(enemies[i]).GetComponent<Enemy>();
			e.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-6f, 6f), 0);
			e.UpdateFacing();
			e.transform.SetParent(EnemyManager.Instance.transform);
			// The appear effect goes where a ray cast 10 units down hits GroundCheck. With no
			// ground in that distance, the enemy still spawns but has no effect.
			RaycastHit2D hit = Physics2D.Raycast(e.transform.position, Vector2.down, 10f, GroundCheck);
			if (hit.collider != null)
			{
				EffectManager.Instance.SpawnAppearEffectEnemy((EnemyType)enemies[i], hit.point);
			}
        }
    }

    public void AttackRightHand()
    {
        _rightHandCollision.SetActive(true);
    }

    public void AttackLeftHand()
    {
        _leftHandCollision.SetActive(true);
    }

    /// <summary>
    /// Index 0 deals 40 damage to the player. Any other index does nothing.
    /// </summary>
    public override void TriggerEnter(int triggerIndex, Transform target)
    {
        switch (triggerIndex)
        {
            case 0:
                Player.Instance.TakeDam(40);
                return;
        }
    }
}
