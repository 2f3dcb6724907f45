/*
 * Pooled rocket. Init turns it toward the origin and tweens it there. On arrival it hides the
 * sprite, plays the blast, box-casts around the origin, and sends damage 7 to the parent of every
 * Enemy hit. After 4 seconds it returns to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class SKRocket : GamePool<SKRocket>
{
    public ParticleSystem goEff1;
    public ParticleSystem goEff;
    public GameObject goEff3;

    public LayerMask layerMask;

    private void Awake()
    {
        // Kept across scene loads so pooled rockets survive.
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Re-shows the sprite that the explosion hid, since pooled rockets are reused.
        GetComponent<SpriteRenderer>().enabled = true;
        goEff1.Play();
    }

    internal void Init()
    {
        transform.eulerAngles = new Vector3(0, 0, GameHelper.GetAngle(transform, Vector2.zero));
        transform.DOMove(Vector3.zero, 0.3f).OnComplete(() =>
        {
            SoundController.PlaySoundEffect(SoundController.Instance.RocketFire);
            goEff.gameObject.SetActive(true);
            goEff.Play();
            goEff1.Stop();
            GetComponent<SpriteRenderer>().enabled = false;
            Invoke(nameof(RemoveSKRocket), 4);
            SKGameManager.Instance.DisableItemEnemy();
            // A zero direction means the cast tests only overlap with a 7.2 by 12.8 box centred on
            // the origin.
            var hits = Physics2D.BoxCastAll(Vector2.zero, new Vector2(7.2f, 12.8f), 0, Vector2.zero, layerMask);
            if (hits.Length > 0)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].transform.tag == "Player") continue;
                    if (hits[i].transform.tag == "Enemy")
                    {
                        if (hits[i].transform.parent)
                        {
                            var trE = hits[i].transform.parent;
                            // The hit effect is destroyed after 1 second.
                            Destroy(Instantiate(goEff3, trE.position, Quaternion.identity), 1);
                            trE.SendMessage("OnHit", 7, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }).timeScale = 2;
    }

    private void RemoveSKRocket()
    {
        Recycle();
        goEff.Stop();
        goEff.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Cancels pending recycling so a disabled rocket is not recycled twice.
        CancelInvoke(nameof(RemoveSKRocket));
    }
}
