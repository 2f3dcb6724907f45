// Stand-in for Uni Bullet Hell (a bullet-pattern asset: shot controllers, bullets and their pool): written from the game's calls.
using System.Collections;
using UnityEngine;

public class UbhSingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }
    protected virtual void Awake() { Instance = this as T; }
}

// Fired bullets live under the pool as children; inactive ones are reused.
public class UbhObjectPool : UbhSingletonMonoBehavior<UbhObjectPool>
{
    internal GameObject Get(GameObject prefab, Vector3 pos)
    {
        foreach (Transform c in transform)
        {
            var b = c.GetComponent<UbhBullet>();
            if (!c.gameObject.activeSelf && b != null && b.prefab == prefab) { c.position = pos; return c.gameObject; }
        }
        var go = Instantiate(prefab, pos, Quaternion.identity);
        go.transform.SetParent(transform);
        return go;
    }
}

// Fires bulletNum bullets every interval seconds from its own position, downward, fanned over spreadAngle degrees.
public class UbhShotCtrl : MonoBehaviour
{
    public GameObject bulletPrefab;
    public int bulletNum = 5;
    public float spreadAngle = 60, speed = 3, interval = 1;
    Coroutine routine;

    public void StartShotRoutine() { StopShotRoutine(); routine = StartCoroutine(ShotRoutine()); }

    public void StopShotRoutine()
    {
        if (routine != null) StopCoroutine(routine);
        routine = null;
    }

    IEnumerator ShotRoutine()
    {
        while (true)
        {
            Shot();
            yield return new WaitForSeconds(interval);
        }
    }

    void Shot()
    {
        if (bulletPrefab == null) return;
        if (UbhObjectPool.Instance == null) new GameObject("UbhObjectPool").AddComponent<UbhObjectPool>();
        for (int i = 0; i < bulletNum; i++)
        {
            float a = (bulletNum > 1 ? -spreadAngle / 2 + spreadAngle * i / (bulletNum - 1) : 0) * Mathf.Deg2Rad;
            var go = UbhObjectPool.Instance.Get(bulletPrefab, transform.position);
            var b = go.GetComponent<UbhBullet>();
            if (b == null) b = go.AddComponent<UbhBullet>();
            b.prefab = bulletPrefab;
            b.velocity = new Vector3(Mathf.Sin(a), -Mathf.Cos(a), 0) * speed;
            go.SetActive(true);
        }
    }
}

// Moves by its velocity each frame; hides itself once far off screen.
public class UbhBullet : MonoBehaviour
{
    public Vector3 velocity;
    internal GameObject prefab;

    void Update()
    {
        transform.position += velocity * Time.deltaTime;
        var p = transform.position;
        if (Mathf.Abs(p.x) > 10 || Mathf.Abs(p.y) > 10) gameObject.SetActive(false);
    }
}
