/*
 * Enemy that moves in a straight line every 0.02 seconds, in a direction chosen by the map's
 * idThienThach. It takes damage through OnHit. When destroyed it gives score or drops coins and an
 * optional bonus item. After 2 seconds it calls OnRecyle, and leaving below y -7 ends it the same
 * way without the explosion.
 */
using System.Collections;
using UnityEngine;

public class SKThienThach : MonoBehaviour
{
    /// <summary>
    /// Callback run at the end of DisableEnemy.
    /// </summary>
    public System.Action OnRecyle;
    public ParticleSystem effExplode;
    public GameObject goBody;
    public Vector3 target;
    public float speed;
    public int idBonus;
    public float HP;
    private int id;
    public bool isHopQua;
    private Vector3 arrow;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Move()
    {
        if (SKGameManager.stateGame != StateGame.Play) return;
        // Steps 0.1 times speed per call and only in Play, so pausing freezes it in place.
        transform.Translate(arrow * 0.1f * speed);
        if (transform.position.y <= -7)
        {
            StartCoroutine(DisableEnemy(false));
        }
    }

    private void SetBonus(int value)
    {
        idBonus = value;
    }

    private void Init(InfoEnemy info)
    {
        // Value 1 falls straight down, 2 down-left and any other value down-right. Normalising
        // makes speed alone set the step, e.g. (-3.6, -6.4) becomes about (-0.49, -0.87).
        arrow = SKLoadMap.infoMap.idThienThach == 1 ? new Vector3(0, -1) :
            SKLoadMap.infoMap.idThienThach == 2 ? new Vector3(-3.6f, -6.4f) : new Vector3(3.6f, -6.4f);
        arrow = arrow.normalized;
        target = SKLoadMap.infoMap.posStart;
        goBody.SetActive(true);
        id = info.Type;
        speed = SKLoadMap.infoMap.Speed;
        HP = info.Health;
        InvokeRepeating(nameof(Move), 0, 0.02f);
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(Move));
    }

    private void OnHit(float prDame)
    {
        // A hit of exactly 7, which the rocket sends, counts as 100.
        if (prDame == 7) prDame = 100;
        HP -= prDame;
        if (HP <= 0)
        {
            HP = 0;
            if (!isHopQua)
            {
                // A plain enemy adds its type plus 3 to the score, while one with isHopQua drops
                // gold or silver items instead.
                GameData.Score += id + 3;
            }
            else
            {
                for (int i = 0; i < Random.Range(10, 16); i++)
                {
                    var c = SKChickenManager.Instance.InstanceItem(TypeItem.Gold, TypeItem.Silver);
                    if (c) c.Init(transform.position, idBonus);
                }
            }
            StartCoroutine(DisableEnemy());

            // Sound effect
            if (SoundController.Instance.OnSound) GetComponent<AudioSource>().Play();

            // An idBonus of -1 means no bonus-bullet item is dropped.
            if (idBonus != -1)
            {
                var b = SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet);
                if (b) b.Init(transform.position, idBonus);
            }
        }
    }

    private IEnumerator DisableEnemy(bool isVaCham = true)
    {
        CancelInvoke(nameof(Move));
        goBody.SetActive(false);
        // The explosion shows only for a kill, not when the enemy leaves the bottom.
        effExplode.gameObject.SetActive(isVaCham);
        yield return new WaitForSeconds(2);
        // Resets the body position so a reused instance starts clean.
        goBody.transform.localPosition = Vector3.zero;
        effExplode.gameObject.SetActive(false);

        OnRecyle?.Invoke();
    }
}
