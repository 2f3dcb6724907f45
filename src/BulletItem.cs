using DG.Tweening;
using UnityEngine;

/// <summary>
/// One bullet choice of StartArcadePage; its Button calls StartArcadePage.OnBulletClick(this).
/// </summary>
public class BulletItem : MonoBehaviour
{
    public int BulletType;
    public GameObject ImgSelect;

    /// <summary>
    /// Makes this the chosen bullet and shows its marker; anim pops the item.
    /// </summary>
    public void SetSelect(bool anim)
    {
        GameData.BulletType = BulletType;
        ImgSelect.SetActive(true);
        if (anim) transform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void SetDeselect()
    {
        ImgSelect.SetActive(false);
    }
}
