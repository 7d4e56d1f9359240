/*
 * Holds the base enemy state and damage flow: health is reset on each enable, each hit plays a hit
 * animation, and death fires once when health reaches zero. Subclasses override the virtual hooks
 * for animation, dying and facing.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float UpDistance;
    [Header("Enemy Infor")]
    [Tooltip("Loại enemy")]
    public EnemyType EType;
    [Tooltip("Máu enemy")]
    public float Hp;
    [Tooltip("Index Dam")]
    public int EnemyIndex;

    public bool IsLive;
    public float CurHp;
    [HideInInspector]
    public Rigidbody2D Rigid;
    [HideInInspector]
    public Transform PlayerTrans;
    [HideInInspector]
    public Transform Trans;

    public virtual void Awake()
    {
        Trans = transform;
        Rigid = GetComponent<Rigidbody2D>();
    }
    public virtual void Start()
    {
        PlayerTrans = Player.Instance.transform;
    }
    public virtual void OnEnable()
    {
        IsLive = true;
        // Resetting here lets a pooled enemy come back with full health.
        CurHp = Hp;
    }

    public virtual void Update()
    {

    }

    public virtual void HitDam(float dam)
    {
        if (IsLive)
        {
            EnemyHitDamAnimation();
            if (CurHp > 0)
            {
                CurHp -= dam;
                // The enemy dies on the hit that crosses zero. For example, 30 health minus 50
                // damage gives -20.
                if (CurHp <= 0)
                {
                    EnemyDie();
                }
            }
        }
    }

    public void KillEnemy()
    {
        EnemyDie();
    }

    public virtual void EnemyDie()
    {
        // This guard makes the wave count drop only once per death.
        if (!IsLive)
        {
            return;
        }
        GameController.NumberOfEnermyOfWave --;
        IsLive = false;
        CreateDieEffect();
    }

    public void CreateDieEffect()
    {
        Transform effect;
        // An index of 2 or below uses the first effect, 3 uses the second, and anything higher
        // uses the third.
        if (EnemyIndex <= 2)
        {
            effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect1);
        }
        else if (EnemyIndex == 3)
        {
            effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect2);
        }
        else
        {
            effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect3);
        }
        effect.position = transform.position;
    }

    public virtual void EnemyHitDamAnimation() { }
    public virtual void EnemyKnockdown(float point) { }
    public virtual void UpdateFacing()
    {
    }
}
