/*
 * A pooled boss that wanders between random points with DOTween, fires from one of two shot
 * controllers in goShotList, and loses health through OnHit until it dies, drops items and
 * recycles itself. Once MoveDone runs, Move tweens to a point and calls Attack on completion;
 * Attack calls Move again, so the loop runs until OnDisable kills the tween. The health ratio
 * picks the skeleton animation, and the id field lets each health stage release one bonus item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SKBoss6 : GamePool<SKBoss6>
{
    public List<GameObject> goShotList;

    public float MaxHealth;

    public float Health = 300f;

    public Transform trnSpam;

    public ParticleSystem Eff;

    public Transform spriteHealth;

    internal bool isBonus;

    internal bool isDone;

    internal bool isMove;

    internal bool isDie;

    internal Vector3 posInit;

    public SkeletonAnimation skAni;

    private UbhShotCtrl shotCtrl;

    public int id = -1;

    public bool _isRunning;

    private void OnEnable()
    {
        // Health is refilled from MaxHealth on every re-enable. MaxHealth must be positive,
        // because OnHit and stateNormal divide by it.
        Health = MaxHealth;
        skAni.AnimationName = "100%";
    }

    private void Init()
    {
        Eff.gameObject.SetActive(false);
        skAni.gameObject.SetActive(true);
        isDie = false;
    }

    private void MoveDone()
    {
        // Resetting id to -1 lets the first bonus drop in stateNormal happen again.
        id = -1;
        // The int overload of Random.Range excludes its maximum, so this gives 0 or 1: one of the
        // first two goShotList entries.
        ShotControl(UnityEngine.Random.Range(0, 2));
        spriteHealth.localScale = new Vector3(1f, 1f, 1f);
        Move();
    }

    private void Move()
    {
        // The target is x in [-2.5, 2.5], y in [0, 3.5], z 0. The tween runs for 3–6 s after a 2–3
        // s delay.
        transform.DOMove(new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(0f, 3.5f)), UnityEngine.Random.Range(3f, 6f)).SetDelay(UnityEngine.Random.Range(2f, 3f))
            .OnComplete(delegate
            {
                Attack();
            });
    }

    public void PlayHitAnimation()
    {
        // The flag keeps overlapping hits from stacking flash coroutines; each flash lasts 0.2 s.
        if (!_isRunning)
        {
            _isRunning = true;
            StartCoroutine(RunAnimtion());
        }
    }

    public IEnumerator RunAnimtion()
    {
        skAni.AnimationName = "100%-fire";
        yield return new WaitForSeconds(0.2f);
        skAni.AnimationName = "100%";
        _isRunning = false;
    }

    private void OnHit(float prDame)
    {
        // Hits after death are ignored, so the drops and SetDie run only once.
        if (isDie) return;
        PlayHitAnimation();
        // Health is clamped at zero. Example: Health 5 and damage 8 gives 0, not -3.
        if (Health - prDame < 0f)
        {
            Health = 0f;
        }
        else
        {
            Health -= prDame;
        }
        // The bar width is the health fraction, e.g. 150/300 gives an x scale of 0.5.
        spriteHealth.localScale = new Vector3(Health / MaxHealth, 1f, 1f);
        if (Health <= 0f)
        {
            SKGameManager.Instance.DisableItemEnemy();
            SKGameManager.stateGame = StateGame.Win;
            // This gives 80 to 89 items.
            int prCount = UnityEngine.Random.Range(80, 90);
            for (int i = 0; i < prCount; i++)
            {
                SKItem item = SKChickenManager.Instance.InstanceItem(TypeItem.Gold, TypeItem.Silver, TypeItem.ThitGa1, TypeItem.ThitGa2);
                if (item)
                {
                    item.Init(transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f)), -1);
                }
            }
            Health = 0f;
            if (GameSetting.IsSound)
            {
                GetComponent<AudioSource>().Play();
            }
            isDie = true;
            StartCoroutine(SetDie());
        }
    }

    private void OnDisable()
    {
        // Killing the tween stops a pending OnComplete from calling Attack while the object sits
        // in the pool.
        transform.DOKill();
        CancelInvoke("Move");
    }

    private IEnumerator SetDie()
    {
        GameData.Score += GetComponent<BossScore>().Score;
        AchievementStatistic.KillBoss = 5;
        // Both shot controllers are stopped, so goShotList needs at least two entries.
        goShotList[0].GetComponent<UbhShotCtrl>().StopAllCoroutines();
        goShotList[1].GetComponent<UbhShotCtrl>().StopAllCoroutines();
        Eff.gameObject.SetActive(true);
        skAni.gameObject.SetActive(false);
        Eff.Play();
        yield return new WaitForSeconds(2f);
        SKLoadMap.isDone = true;
        Recycle();
    }

    private void ShotControl(int index)
    {
        // A zero Health blocks new patterns after death. The old controller is stopped before
        // switching.
        if (Health != 0f)
        {
            if (shotCtrl != null)
            {
                shotCtrl.StopShotRoutine();
            }
            shotCtrl = goShotList[index].GetComponent<UbhShotCtrl>();
            if (shotCtrl != null)
            {
                shotCtrl.StartShotRoutine();
            }
        }
    }

    private void Attack()
    {
        skAni.AnimationName = stateNormal();
        ShotControl(UnityEngine.Random.Range(0, 2));
        Move();
    }

    private string stateNormal()
    {
        // The id values step -1, 0, 2, 4, so a stage drops only after the previous stage's drop.
        // Example: ratio 0.5 with id -1 calls EffHit(0), and later Attacks at 0.5 skip it. A jump
        // from above 0.6 to 0.2 finds id -1, so no drop happens there.
        float a = Health / MaxHealth;
        if (a > 0.6f)
        {
            return "100%";
        }
        if (a > 0.3f)
        {
            if (id == -1)
            {
                EffHit(0);
            }
            return "60%";
        }
        if (a > 0.1f)
        {
            if (id == 0)
            {
                EffHit(2);
            }
            return "30%";
        }
        if (id == 2)
        {
            EffHit(4);
        }
        return "10%";
    }

    private void EffHit(int prId)
    {
        // The int range gives -1 to 4, passed as the item's second Init argument.
        int index = UnityEngine.Random.Range(-1, 5);
        SKItem item = SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet);
        if (item)
        {
            item.Init(transform.position, index);
        }
        id = prId;
    }
}
