using UnityEngine;

/// <summary>
/// The score a boss gives when it dies.
/// </summary>
public class BossScore : MonoBehaviour
{
    public int Score;
}
