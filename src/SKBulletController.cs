/*
 * Holds one SKBullet5 reference and a list of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKBulletController : MonoBehaviour
{
    public SKBullet5 goBullet5;

    public List<SKBullet5> listBullet;
}
