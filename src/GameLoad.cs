using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds the meteors' parent and the hit effect, and sends every spawned object back to its pool.
/// </summary>
public class GameLoad : MonoBehaviour
{
    public static GameLoad Instance;
    public Transform ThienThanchSpawn;
    public ChickenDieEffect ChickenDieEffect;
    public Color[] ChickenDieEffectColor;

    void Awake()
    {
        Instance = this;
        // Pools are static: drop what the last scene load destroyed.
        Pools(false);
    }

    /// <summary>
    /// Called before every scene load (panels) and between waves (SKLoadMap.NextWave).
    /// </summary>
    public void RemoveAll()
    {
        Pools(true);
        var ubh = UbhObjectPool.Instance;
        if (ubh != null)
            for (var i = 0; i < ubh.transform.childCount; i++) ubh.transform.GetChild(i).gameObject.SetActive(false);
    }

    static void Pools(bool back)
    {
        Pool<Chicken1>(back); Pool<Chicken2>(back); Pool<Chicken3>(back); Pool<Chicken4>(back); Pool<Chicken5>(back);
        Pool<Chicken6>(back); Pool<Chicken7>(back); Pool<Chicken8>(back); Pool<Chicken9>(back); Pool<Chicken10>(back);
        Pool<Chicken11>(back); Pool<Chicken12>(back); Pool<SpaceChicken>(back);
        Pool<ThienThach1>(back); Pool<ThienThach2>(back); Pool<ThienThach3>(back); Pool<ThienThach4>(back);
        Pool<ThienThach5>(back); Pool<ThienThach6>(back); Pool<ThienThach7>(back); Pool<ThienThach8>(back); Pool<ThienThach9>(back);
        Pool<SKBoss1>(back); Pool<SKBoss2>(back); Pool<SKBoss3>(back); Pool<SKBoss5>(back); Pool<SKBoss6>(back);
        Pool<Trung>(back); Pool<DuiGa>(back); Pool<CoinGold>(back); Pool<CoinSilver>(back); Pool<ThitGa1>(back);
        Pool<ThitGa2>(back); Pool<Hamberger>(back); Pool<bonusbullet>(back); Pool<Shit>(back);
        Pool<BulletChicken9>(back); Pool<BulletSpace>(back);
        Pool<bulletBoss2>(back); Pool<bulletBoss3>(back); Pool<bulletBoss4>(back); Pool<bulletBoss5>(back); Pool<bulletBoss6>(back);
        Pool<SKBullet>(back); Pool<SKRocket>(back); Pool<ChickenDieEffect>(back);
    }

    static void Pool<T>(bool back) where T : GamePool<T>
    {
        var spawned = GamePool<T>.SpawnedObjects;
        var pooled = GamePool<T>.PooledObjects;
        spawned.RemoveAll(x => !x);
        pooled.RemoveAll(x => !x);
        if (!back) return;
        // As RecycleAll, but also takes back objects that were hidden without being recycled.
        foreach (var obj in spawned.ToArray())
        {
            obj.transform.DOKill();
            obj.gameObject.SetActive(false);
        }
        pooled.AddRange(spawned);
        spawned.Clear();
        // Chickens, bosses and meteors live under scene objects: pooled objects become roots kept
        // across scene loads, so no pool holds an object that a load destroys.
        foreach (var obj in pooled)
        {
            if (obj.transform.parent) obj.transform.SetParent(null);
            DontDestroyOnLoad(obj.gameObject);
        }
    }
}
