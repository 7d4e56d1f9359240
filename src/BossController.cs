/*
 * Provides the shared boss layer on top of Enemy: a scaled health bar, a restartable attack
 * coroutine that subclasses supply, a hit flash, and a staged death. On death, the attack
 * coroutine stops, five small explosions play, and then the boss is removed, the score rises and a
 * final effect plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossController : Enemy
{
    public Transform Center;
    public EnemyAnimation AniControl;
    public Vector3 HpbarPosition;
    public EnemyHpBar HpBar;
    [SerializeField]
    protected LayerMask GroundCheck;
    private Color _hitColor = new Color(0.3f, 0.3f, 0.3f, 1);

    public override void OnEnable()
    {
        base.OnEnable();
        // Restarts the attack script on every enable. On the first enable HpBar is still unset
        // unless assigned, because Start creates it.
        StartAttack();
        if (HpBar != null)
        {
            HpBar.UpdateProgress(1);
        }
    }

    public override void Start()
    {
        base.Start();
        HpBar = Instantiate(EnemyManager.Instance.EnemyHpBar).GetComponent<EnemyHpBar>();
        HpBar.transform.SetParent(transform);
        HpBar.transform.localPosition = HpbarPosition;
        HpBar.UpdateProgress(1);
        HpBar.transform.localScale = new Vector3(3,3);
        // This overwrites the inspector Hp, so health ratios are out of 1000 from here on.
        CurHp = Hp = 1000;
        HpBar.gameObject.SetActive(false);
    }

    public virtual void StartAttack()
    {
        // Stopping first keeps only one Attack coroutine running, and it also ends any spawning or
        // explosion coroutine.
        StopAttack();
        StartCoroutine(Attack());
    }

    public virtual void StopAttack()
    {
        StopAllCoroutines();
    }

    public virtual void TriggerEnter(int triggerIndex, Transform target)
    {

    }

    public virtual IEnumerator Attack()
    {
        return null;
    }

    public override void HitDam(float dam)
    {
        if (IsLive)
        {
            base.HitDam(dam);
            HpBar.UpdateProgress(CurHp / Hp);
            ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
        }
    }

    public override void EnemyDie()
    {
        HpBar.gameObject.SetActive(false);
        // Enemy.EnemyDie is not called, so the wave count and the usual die effect are not handled
        // here.
        IsLive = false;
        StopAttack();
        StartCoroutine(ExplosiveBoss());
    }

    private IEnumerator ExplosiveBoss()
    {
        // Five bursts land within 2 units of Center, 0.3 to 0.5 seconds apart, so removal follows
        // after about 1.5 to 2.5 seconds.
        for (int i = 0; i < 5; i++)
        {
            Transform effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect1);
            effect.position = Center.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.5f));
        }
        DelayRemoveBoss();
    }

    public void DelayRemoveBoss()
    {
        if (gameObject.activeInHierarchy)
        {
            // A pooled boss goes back to the spawner, and any other boss is destroyed.
            if (EnemyManager.Instance.EnemySpawner.IsSpawned(transform))
                EnemyManager.Instance.EnemySpawner.Despawn(transform);
            else
                Destroy(gameObject);
        }
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyDie);
        GameController.Score += 100;
        Transform effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.BDieEffect);
        effect.position = transform.position;
    }

    public override void EnemyHitDamAnimation()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);
        AniControl.Render.material.DOKill(false);
        AniControl.Render.material.SetColor("_Black", Color.black);
        // Each hit cancels the running flash and restarts it from black. The colour tweens to grey
        // and back over 0.2 seconds.
        AniControl.Render.material.DOColor(_hitColor, "_Black", 0.1f).SetLoops(2, LoopType.Yoyo);
    }
}
