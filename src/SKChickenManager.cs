using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spawns items from their pools and, once started, makes the chickens drop their items and dive.
/// </summary>
public class SKChickenManager : MonoBehaviour
{
    public static SKChickenManager Instance;

    public Trung Trung;
    public DuiGa DuiGa;
    public CoinGold CoinGold;
    public CoinSilver CoinSilver;
    public ThitGa1 ThitGa1;
    public ThitGa2 ThitGa2;
    public Hamberger Hamberger;
    public bonusbullet bonusbullet;
    public Shit Shit;
    public BulletChicken9 BulletChicken9;
    public BulletSpace BulletSpace;

    public SkeletonDataAsset[] spineChicken1;
    public Sprite[] spriteEffBullet, spriteBullets, spriteItems;
    public Sprite spriteEggBreak;

    // One chicken attacks every AttackTime seconds; one attack in DiveChance is a dive.
    public float AttackTime = 0.8f;
    public int DiveChance = 6;
    private Coroutine attack;

    void Awake()
    {
        Instance = this;
    }

    public SKItem InstanceItem(params TypeItem[] types)
    {
        return GetItem(types[Random.Range(0, types.Length)]);
    }

    public SKItem GetItem(TypeItem type)
    {
        Component item = type switch
        {
            TypeItem.Trung or TypeItem.Egg => Trung.Spawn(),
            TypeItem.DuiGa => DuiGa.Spawn(),
            TypeItem.Gold => CoinGold.Spawn(),
            TypeItem.Silver => CoinSilver.Spawn(),
            TypeItem.ThitGa1 => ThitGa1.Spawn(),
            TypeItem.ThitGa2 => ThitGa2.Spawn(),
            TypeItem.Hamberger => Hamberger.Spawn(),
            TypeItem.BonusBullet => bonusbullet.Spawn(),
            TypeItem.Shit => Shit.Spawn(),
            TypeItem.BulletChicken9 => BulletChicken9.Spawn(),
            TypeItem.BulletSpace => BulletSpace.Spawn(),
            _ => null
        };
        return item ? item.GetComponent<SKItem>() : null;
    }

    /// <summary>
    /// Hits count only inside the camera's field (orthographic size 6.4, aspect 0.5625).
    /// </summary>
    public static bool isEnableOnHit(Vector3 position)
    {
        return Mathf.Abs(position.x) <= 3.6f && Mathf.Abs(position.y) <= 6.4f;
    }

    public void StartAttack()
    {
        if (attack == null) attack = StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        var wait = new WaitForSeconds(AttackTime);
        while (true)
        {
            yield return wait;
            if (SKGameManager.stateGame != StateGame.Play || SKPlayerController.isDie) continue;
            var chicken = RandomChicken();
            if (chicken == null) continue;
            if (Random.Range(0, DiveChance) == 0) chicken.SendMessage("MoveAttack", SendMessageOptions.DontRequireReceiver);
            else chicken.Attack();
        }
    }

    /// <summary>
    /// Flies the chicken in from start (local) to its posInit; once there it may attack.
    /// </summary>
    internal static void FlyIn(SKChicken chicken, Vector3 start, float time)
    {
        var t = chicken.transform;
        t.localScale = chicken.DefaultScale;
        t.localPosition = start;
        chicken.isMove = true;
        t.DOKill();
        t.DOLocalMove(chicken.posInit, time).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            chicken.isDone = true;
            chicken.isMove = false;
        });
    }

    /// <summary>
    /// A living chicken under SKLoadMap inside the field, or null.
    /// </summary>
    internal static SKChicken RandomChicken()
    {
        var list = SKLoadMap.Instance.GetComponentsInChildren<SKChicken>();
        var alive = System.Array.FindAll(list, c => c.Health > 0 && isEnableOnHit(c.transform.position));
        return alive.Length > 0 ? alive[Random.Range(0, alive.Length)] : null;
    }
}
