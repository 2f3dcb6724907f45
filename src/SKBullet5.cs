using UnityEngine;

/// <summary>
/// The homing bullet: steers at the ship's chosen target (SKPlayerController.getTargetBullet5)
/// and hits it; without a target it flies straight on, and it goes out when it leaves the field.
/// </summary>
public class SKBullet5 : MonoBehaviour
{
    public float Speed = 8f;
    public float Damage = 2f;
    public float HitDistance = 0.3f;
    private GameObject target;

    void OnEnable()
    {
        target = null;
    }

    void Update()
    {
        if ((!target || !target.activeInHierarchy) && SKPlayerController.Instance)
            target = SKPlayerController.Instance.getTargetBullet5();
        if (target)
        {
            var arrow = target.transform.position - transform.position;
            if (arrow.magnitude <= HitDistance + Speed * Time.deltaTime)
            {
                target.SendMessage("OnHit", Damage, SendMessageOptions.DontRequireReceiver);
                gameObject.SetActive(false);
                return;
            }
            // Local up turns to the target; the move below goes along it.
            transform.eulerAngles = new Vector3(0, 0, GameHelper.GetAngle(transform, target.transform.position));
        }
        transform.Translate(Vector3.up * Speed * Time.deltaTime);
        var pos = transform.position;
        if (Mathf.Abs(pos.x) > 4f || Mathf.Abs(pos.y) > 7f) gameObject.SetActive(false);
    }
}
