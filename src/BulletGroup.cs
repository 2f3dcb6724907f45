using UnityEngine;

/// <summary>
/// The ship shop's bullet tab; ShopPage only shows and hides its object.
/// </summary>
public class BulletGroup : MonoBehaviour
{
}
