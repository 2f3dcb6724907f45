using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boss id 3: wanders, fires a pattern picked at random, and below half health charges at the ship.
/// </summary>
public class SKBoss5 : SKBossBase<SKBoss5>
{
    protected override int KillBoss { get { return 4; } }
    protected override TypeItem[] Loot { get { return new[] { TypeItem.Gold, TypeItem.Silver, TypeItem.ThitGa2, TypeItem.Hamberger }; } }

    protected override void Move()
    {
        ShotControl(0);
        transform.DOMove(new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(0f, 3.5f)), Random.Range(3f, 5f))
            .SetDelay(1f).OnComplete(Attack);
    }

    void Attack()
    {
        ShotControl(Random.Range(0, goShotList.Count));
        if (Health < MaxHealth * 0.5f && Random.Range(0, 2) == 0)
        {
            // The charge goes to the ship's x low on the field and back up.
            var back = transform.position;
            var target = new Vector3(SKPlayerController.Instance.transform.position.x, -2f);
            transform.DOMove(target, 1f).OnComplete(() =>
                transform.DOMove(back, 1.5f).OnComplete(() => Invoke("Move", Random.Range(2f, 3f))));
        }
        else Invoke("Move", Random.Range(4f, 5f));
    }
}
