using UnityEngine;

/// <summary>
/// Sends a chicken back to its pool: the pool component (ChickenPools.cs) listens to OnRecyle.
/// </summary>
public class Chicken : MonoBehaviour
{
    public System.Action OnRecyle;

    public void Recyle()
    {
        if (OnRecyle != null) OnRecyle();
    }
}
