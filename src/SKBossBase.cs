/*
 * Each spawn from the pool restores full health and the "100%" animation. A hit scales the health
 * bar and briefly plays the stage's fire animation. The killing hit switches the game to Win,
 * scatters loot and starts SetDie, which plays the effect, marks the wave done and recycles the
 * boss. OnDisable stops the boss's tweens, its pending Invokes and its running shot pattern.
 * ShotControl lets only one UbhShotCtrl pattern run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The body SKBoss2 and SKBoss5 share, written as SKBoss3 is: Init, MoveDone (after the entry move), a
/// Move/Attack loop of their own, hits with the health bar and a bonus bullet at each stage, death with loot.
/// </summary>
public abstract class SKBossBase<T> : GamePool<T> where T : SKBossBase<T>
{
    public float Health = 300f;
    public float MaxHealth;
    public List<GameObject> goShotList;
    public ParticleSystem Eff;
    public Transform spriteHealth;
    public SkeletonAnimation skAni;
    /// <summary>
    /// The last bonus stage reached: -1 means none, and 0, 1 and 2 follow the 60%, 30% and 10%
    /// crossings. MoveDone resets it to -1.
    /// </summary>
    public int id = -1;
    /// <summary>
    /// Stays true during the 0.2-second fire animation, so hits landing inside that window start no
    /// second coroutine.
    /// </summary>
    public bool _isRunning;
    internal bool isDie;
    protected UbhShotCtrl shotCtrl;

    protected abstract int KillBoss { get; }
    protected abstract TypeItem[] Loot { get; }
    protected abstract void Move();

    protected void OnEnable()
    {
        // MaxHealth must be non-zero, because OnHit and stateNormal divide by it.
        Health = MaxHealth;
        _isRunning = false;
        skAni.AnimationName = "100%";
    }

    protected void Init()
    {
        Eff.gameObject.SetActive(false);
        skAni.gameObject.SetActive(true);
        isDie = false;
    }

    protected void MoveDone()
    {
        id = -1;
        spriteHealth.localScale = Vector3.one;
        ShotControl(0);
        Invoke("Move", Random.Range(1f, 3f));
    }

    protected void OnDisable()
    {
        transform.DOKill(false);
        CancelInvoke();
        if (shotCtrl != null) shotCtrl.StopShotRoutine();
        shotCtrl = null;
    }

    protected void OnHit(float prDame)
    {
        if (isDie) return;
        // Clamped at zero, so the bar's scale never goes negative. For example, with MaxHealth
        // 300, a hit of 80 on 50 health gives 0 and a bar scale of 0.
        Health = Mathf.Max(0, Health - prDame);
        spriteHealth.localScale = new Vector3(Health / MaxHealth, 1f, 1f);
        if (Health > 0)
        {
            // Always evaluated, even while the animation runs, so bonus drops are never skipped.
            var stage = stateNormal();
            if (!_isRunning) StartCoroutine(RunAnimtion(stage));
            return;
        }
        isDie = true;
        SKGameManager.Instance.DisableItemEnemy();
        SKGameManager.stateGame = StateGame.Win;
        // The integer Random.Range excludes its upper bound, giving 70 to 89 loot items.
        int prCount = Random.Range(70, 90);
        var loot = Loot;
        for (int i = 0; i < prCount; i++)
        {
            SKItem item = SKChickenManager.Instance.InstanceItem(loot);
            if (item) item.Init(transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f)), -1);
        }
        if (GameSetting.IsSound && GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
        StartCoroutine(SetDie());
    }

    IEnumerator RunAnimtion(string stage)
    {
        _isRunning = true;
        skAni.AnimationName = stage + "-fire";
        yield return new WaitForSeconds(0.2f);
        skAni.AnimationName = stage;
        _isRunning = false;
    }

    IEnumerator SetDie()
    {
        GameData.Score += GetComponent<BossScore>().Score;
        // This assigns rather than adds: the value is the number of the last boss killed, 2 for
        // SKBoss2 and 4 for SKBoss5.
        AchievementStatistic.KillBoss = KillBoss;
        CancelInvoke();
        transform.DOKill(false);
        foreach (var shot in goShotList) shot.GetComponent<UbhShotCtrl>().StopShotRoutine();
        Eff.gameObject.SetActive(true);
        skAni.gameObject.SetActive(false);
        Eff.Play();
        // The death effect plays before the wave is flagged done and the boss recycled.
        yield return new WaitForSeconds(2f);
        SKLoadMap.isDone = true;
        Recycle();
    }

    protected void ShotControl(int index)
    {
        // Keeps a pending Move or Attack from starting a pattern once the boss is dead, and
        // ignores any index past the list.
        if (Health == 0 || index >= goShotList.Count) return;
        if (shotCtrl != null) shotCtrl.StopShotRoutine();
        shotCtrl = goShotList[index].GetComponent<UbhShotCtrl>();
        if (shotCtrl != null) shotCtrl.StartShotRoutine();
    }

    /// <summary>
    /// The animation for the health left; crossing 60%, 30% and 10% drops one bonus bullet each.
    /// </summary>
    string stateNormal()
    {
        // With MaxHealth 300 and Health 150, a is 0.5, which gives "60%". If id is still -1, one
        // bonus bullet drops and id becomes 0.
        float a = Health / MaxHealth;
        if (a > 0.6f) return "100%";
        if (a > 0.3f)
        {
            if (id == -1) EffHit(0);
            return "60%";
        }
        if (a > 0.1f)
        {
            if (id == 0) EffHit(1);
            return "30%";
        }
        if (id == 1) EffHit(2);
        return "10%";
    }

    void EffHit(int prId)
    {
        SKItem item = SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet);
        // The integer range gives a value from -1 to 4.
        if (item) item.Init(transform.position, Random.Range(-1, 5));
        id = prId;
    }
}
