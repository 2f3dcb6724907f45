/*
 * Controls one enemy from the time it is enabled until it is recycled. Init moves it along a
 * supplied point array, while SetPath waits for a delay and then follows a named waypoint path
 * before easing back to posInit. OnEnable and the load coroutines reset the flags and health,
 * because the same object is reused. OnHit subtracts damage and, once health reaches zero, drops
 * items, updates kill statistics and schedules Disable, which adds score and recycles the object
 * after one second. MoveAttack dives toward the player, but only after the Init route has finished
 * (isDone) and while no move is running (isMove).
 */
using Mr1;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class SKChicken : MonoBehaviour
{
    public int EndlessType;
    public int EndlessHP;
    public Vector3 DefaultScale;
    public int Score;
    public float Health = 10;
    /// <summary>
    /// Set equal to Health by both load routes. The endless InitEnermy overloads leave it
    /// unchanged.
    /// </summary>
    public float MaxHealth;
    public ParticleSystem Eff;
    public TypeChicken typeChicken;
    /// <summary>
    /// isDone turns true only when the Init path tween completes. isMove guards against overlapping
    /// moves.
    /// </summary>
    internal bool isDone , isMove;
    /// <summary>
    /// A value of -1 means no bonus-bullet drop on death.
    /// </summary>
    public int idBonus;
    public bool isDie;
    /// <summary>
    /// Resting slot the enemy returns to after its path or dive.
    /// </summary>
    internal Vector3 posInit;
    public TypeItem typeItem;
    public SkeletonAnimation skAni;
    /// <summary>
    /// Set to 1 by the endless initialisers and to 0 when an endless-mode enemy dies.
    /// </summary>
    public int Num;
    public virtual void Awake()
    {

    }
    [ContextMenu("SetScale")]
    public void SetDefaultScale()
    {
        DefaultScale = transform.localScale;
    }
    private void OnEnable()
    {
        // Clears state left from the previous use, because the object is re-enabled rather than
        // recreated.
        isDie = isDone = isMove = false;
        if (!skAni.gameObject.activeInHierarchy)
        {
            skAni.gameObject.SetActive(true);
        }
        skAni.transform.localPosition = Vector3.zero;
        Eff.transform.localPosition = Vector3.zero;
        if (GameData.PlayMode == 0 && typeChicken == TypeChicken.Chicken9)
            InvokeRepeating("Chicken9Attack", Random.Range(0f, 2f), Random.Range(2, 4f));
        skAni.loop = true;
    }

    internal void Init(Hashtable param)
    {
        StartCoroutine(Load1(param));
    }

    internal void SetPath(string namePath, InfoEnemy info, float speed ,bool rotation)
    {
        StartCoroutine(Load2(namePath, info, speed, rotation));
    }

    public void SetTypeChicken0()
    {
        // The integer overload excludes the upper bound, so this picks entry 0, 1 or 2.
        var rd = Random.Range(0, 3);
        skAni.skeletonDataAsset = SKChickenManager.Instance.spineChicken1[rd];
        skAni.Initialize(true);
        // Toggling enabled restarts the component after the new skeleton data is initialised.
        skAni.enabled = false;
        skAni.enabled = true;
    }
    IEnumerator Load1(Hashtable param)
    {
        transform.localScale = DefaultScale;
        // The table must hold "path" as a Vector3 array, "info" and a boxed float "time". A
        // missing path makes path.Length throw.
        Vector3[] path = param["path"] as Vector3[];
        InfoEnemy info = (InfoEnemy)param["info"];
        isDie = false;
        float time = (float)param["time"];
        Health = MaxHealth = info.Health;
        // The last path point becomes the resting slot.
        posInit = path[path.Length - 1];
        if (info.Type == 6)
        {
            var chickenSpace = GetComponent<SKChickenSpace>();
            chickenSpace.isInit = true;
            chickenSpace.rigid2d.gravityScale = 0;
            chickenSpace.Attack2();
        }
        else if (info.Type == 0)
        {
            SetTypeChicken0();
        }
        var dis = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            dis += Vector3.Distance(path[i - 1], path[i]);
        }
        yield return null;
       
        isMove = true;
        // Because the tween is speed-based, the second argument is units per second, so the travel
        // time is dis / speed = 2·time·Speed. For example, time 1 and Speed 2 take 4 seconds
        // whatever the path length.
        transform.DOLocalPath(path, dis / (2 * time * info.Speed))
            .SetSpeedBased()
            .OnComplete(() =>
            {
                // Reaching the end arms MoveAttack.
                isDone = true;
                isMove = false;
            });
    }

    public void InitEnermy(InfoEnemy info)
    {
        Num = 1;
        Health = EndlessHP;
        isDie = false;
    }
    public void InitEnermy(float per)
    {
        Num = 1;
        // The bonus grows with play time and is truncated. For example, EndlessHP 10, TimePlay 45
        // and per 0.2 give 10 + 9 = 19.
        Health = EndlessHP + (int)(GameData.TimePlay * per);
        isDie = false;
    }
    IEnumerator Load2(string namePath, InfoEnemy info, float speed , bool rotation)
    {

        isDie = false;
        Health = MaxHealth = info.Health;
        // The resting slot comes from the enemy's grid cell, not from the path.
        posInit = SKLoadMap.GridToVector(info.dx, info.dy, SKLoadMap.distance);
        if (Eff)
        {
            Eff.transform.localPosition = skAni.transform.localPosition;
        }
        if (info.Type == 6)
        {
            var chickenSpace = GetComponent<SKChickenSpace>();
            chickenSpace.isInit = true;
            chickenSpace.rigid2d.gravityScale = 0;
            chickenSpace.Attack2();
        }
        else if (info.Type == 0)
        {
            SetTypeChicken0();
        }

        PathData path = WaypointManager.instance.GetPathData(namePath);
        // The enemy waits at the path start during info.Delay.
        transform.position = path.startPoint;
        yield return new WaitForSeconds(info.Delay);
        transform.localScale = DefaultScale;
        // On looping maps the skeleton is jittered up to 0.5 on each axis inside the enemy, which
        // scatters otherwise identical formations.
        skAni.transform.localPosition= SKLoadMap.infoMap.Loop ? new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)) : Vector3.zero;
        SKLoadMap.isDone = true;
        // Clears any running tween so that the path tween has sole control of the transform.
        transform.DOKill();
        transform
           .DOPath(path.points.ToArray(), speed, PathType.CatmullRom, PathMode.Ignore)
           .SetSpeedBased()
           .SetEase(Ease.Linear)
          .OnComplete(() => { transform.DOLocalMove(posInit, 1); });
    }

    public void Attack()
    {
        // Dead enemies and the two excluded types never drop this item.
        if (Health <= 0 || typeChicken == TypeChicken.ThanhChan || typeChicken == TypeChicken.Chicken9) return;
        var item = SKChickenManager.Instance.InstanceItem(typeItem);
        if (item) item.Init(transform.position, -1);
    }

    private void Chicken9Attack()
    {
        if (Health <= 0) return;
        var item = SKChickenManager.Instance.InstanceItem(typeItem);
        if (item)
        {
            item.Init(transform.position, 0);
            // Each timer tick drops the enemy's own item with argument 0 plus a BulletChicken9
            // item with argument 1.
            SKChickenManager.Instance.GetItem(TypeItem.BulletChicken9).Init(transform.position,1);
        }
    }

    void MoveAttack()
    {
        if (Health <= 0 || isMove || !isDone || typeChicken == TypeChicken.ThanhChan || typeChicken == TypeChicken.Chicken9) return;
        // The target is taken relative to the parent because the tweens below move in local space.
        var posTarget = SKPlayerController.Instance.transform.position - transform.parent.position;
        posTarget.x += Random.Range(-0.2f, 0.2f);
        posTarget.y += Random.Range(0.3f, 0.5f);
        // The state is checked after the random offsets are drawn. Leaving here keeps isMove
        // false, so a later call can retry.
        if (SKGameManager.stateGame != SKEnumDefineGame.StateGame.Play) return;
        isMove = true;
        transform.DOKill();
        transform.DOLocalMoveY(0.5f, 1f).OnComplete(() =>
        {
            // The integer Random.Range gives 2 or 3 seconds for the dive.
            transform.DOLocalMove(posTarget, Random.Range(2, 4)).OnComplete(() =>
            {
                transform.DOLocalMove(posInit, 1f).SetDelay(Random.Range(0f, 1f)).OnComplete(() =>
                {
                    // Only after the return leg does the enemy become eligible to dive again.
                    isMove = false;
                });
            });
        });
    }

    public void SetBonus(int value)
    {
        idBonus = value;
    }

    void OnHit(float prDame)
    {
        // Stops a second hit during the one-second death delay from counting the kill twice.
        if (isDie) return;
        if (!SKChickenManager.isEnableOnHit(transform.position)) return;
        Health -= prDame;
        if (Health <= 0)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.EnermyDie, 1f);
            if (idBonus != -1 && typeChicken != TypeChicken.ThanhChan)
                SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet).Init(transform.position, idBonus);
            isDie = true;
            Health = 0;
            // The skeleton is hidden and the effect plays while the object stays active until
            // Disable recycles it.
            skAni.gameObject.SetActive(false);
            Eff.Play();
            StartCoroutine(Disable());
            // These three types draw from a three-item drop pool. Other types except ThanhChan
            // draw from a six-item pool.
            if (typeChicken == TypeChicken.Chicken1 || typeChicken == TypeChicken.Chicken2 || typeChicken == TypeChicken.Chicken3)
            {
                var item = SKChickenManager.Instance.InstanceItem(TypeItem.Gold, TypeItem.Silver, TypeItem.DuiGa);
                if (item) item.Init(transform.position, -1);
            }
            else if(typeChicken!= TypeChicken.ThanhChan)
            {
                var item = SKChickenManager.Instance.InstanceItem(TypeItem.Gold, TypeItem.Silver, TypeItem.DuiGa, TypeItem.ThitGa1, TypeItem.ThitGa2, TypeItem.Hamberger);
                if (item) item.Init(transform.position, -1);
            }
            AchievementStatistic.NumEnemiesKilled++;
            if (GameData.PlayMode == 0)
                DailyQuestStatistic.NumEnemiesKilledA++;
            else
            {
                DailyQuestStatistic.NumEnemiesKilledE++;
                // Endless mode tracks live enemies per EndlessType, so each death lowers that
                // count.
                EndLessMode.Instance.NumChickens[EndlessType]--;
                Num = 0;
            }

            DailyQuestStatistic.NumEnemiesKilledAll++;
        }
        else
        {
            // A hit that does not kill bobs the skeleton up 0.15 and back over 0.2 seconds each
            // way. Killing first stops hits from stacking offsets.
            skAni.transform.DOKill();
            skAni.transform.DOLocalMoveY(0.15f, 0.2f).OnComplete(() =>
            {
                skAni.transform.DOLocalMoveY(0f, 0.2f);
                if (typeChicken != TypeChicken.ThanhChan)
                    skAni.AnimationName = "animation";
            });
        }
        // The values 0 to 4 are possible, so the hit sound plays on about one hit in five.
        if (Random.Range(0, 5) == 1)
            SoundController.PlaySoundEffect(SoundController.Instance.EnermyHitDam, 1f);
    }

    IEnumerator Disable()
    {
        // Score is added at once. Only the recycling waits one second.
        GameData.Score += Score;
        yield return new WaitForSeconds(1f);
        GetComponent<Chicken>().Recyle();
    }

    void OnDisable()
    {
        // Stops path and dive tweens so that they cannot move the object after it is pooled.
        transform.DOKill();
        CancelInvoke("Chicken9Attack");
    }
}
