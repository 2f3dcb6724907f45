using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boss id 1: sweeps from side to side with pattern 0, stops to fire pattern 1, then sweeps back.
/// </summary>
public class SKBoss2 : SKBossBase<SKBoss2>
{
    private float side = 1;

    protected override int KillBoss { get { return 2; } }
    protected override TypeItem[] Loot { get { return new[] { TypeItem.Gold, TypeItem.Silver, TypeItem.DuiGa, TypeItem.ThitGa1 }; } }

    protected override void Move()
    {
        ShotControl(0);
        side = -side;
        transform.DOMove(new Vector3(side * Random.Range(1.5f, 2.5f), Random.Range(1f, 3f)), Random.Range(2.5f, 4f))
            .SetEase(Ease.Linear).OnComplete(Attack);
    }

    void Attack()
    {
        ShotControl(1);
        Invoke("Move", Random.Range(3f, 4f));
    }
}
