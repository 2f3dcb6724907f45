/*
 * Static integer values, one per bullet index, readable from anywhere without an instance.
 */
using UnityEngine;

public class SKGlobal : MonoBehaviour
{
    public static int ValueBullet0 = 1000;
    public static int ValueBullet1 = 1000;
    public static int ValueBullet2 = 1000;
    public static int ValueBullet3 = 1200;
    public static int ValueBullet5 = 5000;
}
