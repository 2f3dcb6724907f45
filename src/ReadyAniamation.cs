/*
 * Plays a short intro on two text labels and an image: the labels slide in from opposite offsets,
 * the image pops up, the group collapses vertically, and then the image shrinks, the object hides
 * and the optional callback runs. Each call first resets position, scale, colors and image
 * visibility, so the effect can be replayed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReadyAniamation : MonoBehaviour
{
    public Text Text1;
    public Text Text2;
    public RectTransform Group;
    public RectTransform ImgTrans;
    public RectTransform Text1Trans;
    public RectTransform Text2Trans;
    public Color RedColor = Color.red;
    public Color CyanColor = Color.cyan;

    #region Methods


    public void RunEffect(System.Action calback = null)
    {
        this.gameObject.SetActive(true);

        Group.anchoredPosition = Vector2.zero;
        Group.localScale = Vector3.one;

        Text2.color = RedColor;
        Text1.color = CyanColor;

        ImgTrans.gameObject.SetActive(false);

        this.Text1Trans.anchoredPosition = new Vector2(-10, 10);
        this.Text2Trans.anchoredPosition = new Vector2(10, -10);
        this.Text1Trans.DOAnchorPos(Vector2.zero, 0.5f);
        // Only the second slide carries the completion handler, and both take 0.5 s, so the rest
        // of the chain starts once both labels have landed.
        this.Text2Trans.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
        {
            Text2.color = Color.white;
            this.ImgTrans.gameObject.SetActive(true);

            this.ImgTrans.localScale = Vector2.zero;
            this.ImgTrans.DOScale(1, 0.3f);

            // Scaling y to 0 after a 1 s hold squashes the group flat, and RunEffect resets its
            // scale to one on the next run.
            this.Group.DOScale(new Vector3(1, 0, 1), 0.3f).SetDelay(1f).OnComplete(() =>
             {
                 this.ImgTrans.DOScale(0, 0.3f).OnComplete(() =>
                 {
                     this.gameObject.SetActive(false);

                     if (calback != null)
                     {
                         calback();
                     }
                 });
             });
        });
    }

    #endregion
}
