using UnityEngine;

/// <summary>
/// The pooled hit effect (GameLoad.ChickenDieEffect): plays when spawned and goes back to its pool a second later.
/// </summary>
public class ChickenDieEffect : GamePool<ChickenDieEffect>
{
    public float Duration = 1f;

    void OnEnable()
    {
        GetComponent<ParticleSystem>().Play();
        Invoke("Recycle", Duration);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
