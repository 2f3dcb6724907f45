/*
 * Readies a chicken from its InfoEnemy and keeps it shooting. InitChicken fills the SKChicken's
 * health and grid cell, starts the fly-in through SKChickenManager.FlyIn and restarts the Fire
 * loop, which aims a BulletSpace at the ship at random intervals. OnDisable clears the isInit
 * flag, which that loop checks before each shot.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The space chicken (type 6): flies down to its grid cell and fires BulletSpace shots at the ship.
/// </summary>
public class SKChickenSpace : MonoBehaviour
{
    internal bool isInit;
    public Rigidbody2D rigid2d;
    public float FireTime = 3f;
    public float BulletSpeed = 3f;

    void OnDisable()
    {
        isInit = false;
    }

    public void InitChicken(InfoEnemy info)
    {
        var chicken = GetComponent<SKChicken>();
        chicken.Health = chicken.MaxHealth = info.Health;
        chicken.isDie = false;
        chicken.posInit = SKLoadMap.GridToVector(info.dx, info.dy);
        isInit = true;
        rigid2d.gravityScale = 0;
        // The chicken starts 8 units above its cell in local space and takes 2 seconds to arrive;
        // for example, cell (1, 3) is reached from (1, 11).
        SKChickenManager.FlyIn(chicken, chicken.posInit + new Vector3(0, 8), 2);
        Attack2();
    }

    public void Attack2()
    {
        StopAllCoroutines();
        StartCoroutine(Fire());
    }

    IEnumerator Fire()
    {
        var chicken = GetComponent<SKChicken>();
        while (true)
        {
            // With FireTime 3, each wait is between 1.5 and 4.5 seconds.
            yield return new WaitForSeconds(Random.Range(FireTime * 0.5f, FireTime * 1.5f));
            if (!isInit || chicken.Health <= 0 || SKPlayerController.isDie || SKGameManager.stateGame != StateGame.Play
                || !SKChickenManager.isEnableOnHit(transform.position)) continue;
            // SKItem.Update leaves BulletSpace alone: it flies by its rigidbody, aimed at the ship.
            var bullet = SKChickenManager.Instance.GetItem(TypeItem.BulletSpace);
            bullet.Init(transform.position);
            var arrow = ((Vector2)(SKPlayerController.Instance.transform.position - transform.position)).normalized;
            // Adding 90 turns local down toward the ship. For example, a ship straight below gives
            // arrow (0, -1) and Atan2 -90, so the angle is 0.
            bullet.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(arrow.y, arrow.x) * Mathf.Rad2Deg + 90);
            bullet.GetComponent<Rigidbody2D>().velocity = arrow * BulletSpeed;
        }
    }
}
