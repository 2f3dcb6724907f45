/*
 * An enemy bullet that survives scene loads and relies on externally assigned OnRecyle/OnSpawn
 * callbacks for pooling. Invoking them while null throws. It recycles once beyond 10 units from
 * the origin and sends OnHit to a touched Player.
 */
using System.Collections;
using UnityEngine;

public class SKBulletBoss : MonoBehaviour
{
    public System.Action OnRecyle;

    public System.Action OnSpawn;

    public SKBulletBoss Obj;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Recyle()
    {
        OnRecyle();
    }

    public SKBulletBoss Spawn()
    {
        OnSpawn();
        // This returns the Obj field, not this instance.
        return Obj;
    }

    private void OnEnable()
    {
        StartCoroutine(DisableItem());
    }

    private IEnumerator DisableItem()
    {
        yield return new WaitUntil(() => Vector2.Distance(transform.position, Vector2.zero) > 10f);
        OnRecyle();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
            other.transform.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
        }
    }
}
