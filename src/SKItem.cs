/*
 * Drives a pooled falling object, which can be a pickup, egg or enemy shot. Init sets up its look,
 * speed and physics by type, and Update moves it along arrow. Contact with the player pays a
 * reward or sends OnHit. An item is recycled through OnRecyle when it touches the player, the safe
 * zone or the floor, or 12 s after it is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SKItem : MonoBehaviour
{
    /// <summary>
    /// Set by the owning pool; every path that recycles the item calls it.
    /// </summary>
    public Action OnRecyle;
    public TypeItem typeItem;
    public float speed;
    internal int id = -1;
    /// <summary>
    /// Direction of travel; Update moves the item along it at speed units per second.
    /// </summary>
    internal  Vector3 arrow;
    Rigidbody2D rigid2D;

    void Awake()
    {
        // Keeps the pooled object alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Init(Vector3 pos,int idBullet=-1)
    {
        // Resets the fields on each reuse, so values from the item's last use don't carry over.
        arrow = Vector3.down;
        speed = 0;
        id = idBullet;

        transform.position = pos;
        rigid2D = GetComponent<Rigidbody2D>();
        rigid2D.isKinematic = false;
        rigid2D.gravityScale = 0;
        if (typeItem == TypeItem.BonusBullet)
        {
            // A bonus bullet with no id uses index 0; the id picks its sprites, and only id 3 is
            // animated.
            if (id==-1)
            {
                id = 0;
            }
            GetComponent<Animator>().enabled = id == 3;
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = SKChickenManager.Instance.spriteEffBullet[id];
            GetComponent<SpriteRenderer>().sprite = SKChickenManager.Instance.spriteBullets[id];
        }
        switch (typeItem)
        {
            case TypeItem.Trung:
                GetComponent<SpriteRenderer>().sprite = SKChickenManager.Instance.spriteItems[0];
                this.speed = 1;
                GetComponent<CircleCollider2D>().enabled = true;
                break;
            case TypeItem.DuiGa:
            case TypeItem.Gold:
            case TypeItem.Silver:
            case TypeItem.ThitGa1:
            case TypeItem.ThitGa2:
            case TypeItem.Hamberger:
                // Food and coins burst out with real physics. Gravity is 0.5 to 1. The integer
                // Range calls give x in -1..1 and y in 0..1, times 3, so the velocity can be, for
                // example, (-3, 3).
                rigid2D.gravityScale = UnityEngine.Random.Range(0.5f, 1);
                rigid2D.velocity = new Vector2(UnityEngine.Random.Range(-1, 2), UnityEngine.Random.Range(0, 2)) * 3;
                rigid2D.AddTorque(UnityEngine.Random.Range(-20, 20));
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-180, 180)));
                break;
            case TypeItem.BonusBullet:
                this.speed = 3;
                break;
            case TypeItem.Shit:
                this.speed = 2;
                break;
            case TypeItem.BulletChicken9:
                // id 0 flies down-right at (1,-2) normalized, about (0.447,-0.894); the sprite is
                // turned to about 26.6°. Any other id mirrors this to the left.
                arrow = new Vector3(id == 0 ? 1 : -1, -2).normalized;
                transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(-arrow.y, -arrow.x) * Mathf.Rad2Deg - 90);
                this.speed = 4;
                break;
            default:
                break;
        }
    }

    public void EndlessInit(Vector2 position, float speed)
    {
        transform.position = position;
        this.speed = speed;
        arrow = Vector3.down;
    }

    void Update()
    {
        // BulletSpace items are not moved here.
        if (typeItem != TypeItem.BulletSpace)
            transform.Translate(arrow * Time.deltaTime * speed, Space.World);
    }

    public void RemoveAffterSomeSecond()
    {
        OnRecyle();
    }

    void OnEnable()
    {
        // Any item still active 12 s after it is enabled is recycled.
        Invoke("RemoveAffterSomeSecond", 12);
    }

    void OnDisable()
    {
        // Cancels the pending recycle so a pooled item doesn't fire it after reuse.
        CancelInvoke();
    }

    public void Disable()
    {
        if (typeItem == TypeItem.Egg)
        {
            // Eggs recycle after a delayed break; the coroutine can start only while the object is
            // active.
            if (gameObject.activeInHierarchy)
                StartCoroutine(DisableEgg());
        }
        else
        {
            if (OnRecyle != null)
                OnRecyle();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Pickups are ignored while the player is dead, and the item stays in play.
            if (SKPlayerController.isDie) return;
            switch (typeItem)
            {
                case TypeItem.BonusBullet:
                    SKPlayerController.Instance.SetBullet(id);
                    break;
                case TypeItem.DuiGa:
                    GameData.Score += 5;
                    SKGameManager.Instance.SetDuiGa(1);
                    SoundController.PlaySoundEffect(SoundController.Instance.HitDuiGa, 1);
                    break;
                case TypeItem.Gold:
                    GameData.Coin += 10;
                    SoundController.PlaySoundEffect(SoundController.Instance.HitCoin, 1);
                    break;
                case TypeItem.Silver:
                    GameData.Coin += 5;
                    SoundController.PlaySoundEffect(SoundController.Instance.HitHamberger, 1);
                    break;
                case TypeItem.Hamberger:
                    GameData.Score += 5;
                    SKGameManager.Instance.SetDuiGa(7);
                    SoundController.PlaySoundEffect(SoundController.Instance.HitHamberger, 1);
                    break;
                case TypeItem.ThitGa1:
                case TypeItem.ThitGa2:
                    GameData.Score += 10;
                    SKGameManager.Instance.SetDuiGa(5);
                    SoundController.PlaySoundEffect(SoundController.Instance.ThitGa, 1);
                    break;
                default:
                    // Other types, such as eggs and shots, tell the player it was hit instead of
                    // paying a reward.
                    other.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
                    break;
            }
            Disable();
        }
        else if (other.tag == "Safe")
        {
            if (typeItem == TypeItem.BonusBullet)
            {
                // A bonus bullet that reaches the safe zone still gives its bullet.
                SKPlayerController.Instance.SetBullet(id);
            }
            Disable();
        }
        else if (other.tag == "NenDuoi")
        {
            // Drops that use physics land and settle before they are recycled; Hamberger and the
            // other types go at once.
            if (typeItem == TypeItem.DuiGa
                || typeItem == TypeItem.Gold
                || typeItem == TypeItem.Silver
                || typeItem == TypeItem.ThitGa1
                || typeItem == TypeItem.ThitGa2)
            {
                StartCoroutine(DisableDuiGa());
            }
            else
            {
                Disable();
            }
        }
    }

    IEnumerator DisableDuiGa()
    {
        // Waits for the velocity to be exactly zero before recycling.
        yield return new WaitUntil(() => rigid2D.velocity == Vector2.zero);
        Disable();
    }

    IEnumerator DisableEgg()
    {
        // An egg without UbhBullet shows the broken sprite and stops colliding; after 2 s it is
        // recycled.
        if (!GetComponent<UbhBullet>())
        {
            GetComponent<SpriteRenderer>().sprite = SKChickenManager.Instance.spriteEggBreak;
            GetComponent<CircleCollider2D>().enabled = false;
        }
        yield return new WaitForSeconds(2);
        if (OnRecyle != null)
            OnRecyle();
    }
}
