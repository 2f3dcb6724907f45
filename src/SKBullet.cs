/*
 * A pooled player bullet. Init takes its sprite from the player's current Id and places it at the
 * first gun plus an offset. Update moves it along its local up axis and recycles it beyond 9 units
 * from the origin. Trigger contacts recycle it and pass its damage on to hit targets.
 */
using UnityEngine;

public class SKBullet : GamePool<SKBullet>
{
    private SpriteRenderer _spriteRender;

    private int _idBullet;

    private float _speed = 3f;

    public float _damage = 2f;

    [SerializeField]
    private GameObject _eff;

    private void Awake()
    {
        _spriteRender = GetComponent<SpriteRenderer>();
    }

    internal void Init(float prDamage, float prSpeed, Vector3 offset, Vector3 angle, Vector3 scale)
    {
        // The Id is captured at Init, so the bullet keeps its sprite even if the player's Id
        // changes later.
        _idBullet = SKPlayerController.Id;
        transform.localScale = scale;
        _spriteRender.sprite = SKBulletManager.Instance.SpriteBullets[_idBullet];
        transform.position = SKPlayerController.Instance.arrGun1[0].position + offset;
        transform.localRotation = Quaternion.Euler(angle);
        _damage = prDamage;
        _speed = prSpeed;
    }
    
    private void Update()
    {
        transform.Translate(Vector3.up * Time.deltaTime * _speed);
        // A squared distance above 81 means more than 9 units from the origin, with no square
        // root.
        if (Vector2.SqrMagnitude(transform.position) > 81f)
        {
            Recycle();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "BulletManager":
                Recycle();
                break;
            case "Enemy":
            case "HopQua":
                // OnHit goes to the collider's parent, so targets need their collider on a child.
                // DontRequireReceiver means a parent without OnHit raises no error.
                other.transform.parent.SendMessage("OnHit", _damage, SendMessageOptions.DontRequireReceiver);
                Transform effect = GameLoad.Instance.ChickenDieEffect.Spawn().transform;
                effect.position = transform.position;

                // The hit effect is tinted with the colour indexed by the player's current Id.
                effect.GetComponent<ParticleSystem>().startColor = GameLoad.Instance.ChickenDieEffectColor[SKPlayerController.Id];
                Recycle();
                break;
        }
    }
}
