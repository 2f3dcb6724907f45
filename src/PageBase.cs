/*
 * Fades a UI page in and out through its CanvasGroup with DOTween and restyles tab buttons using
 * sprites and colors held by PageManager. The show methods zero the alpha, activate the object and
 * start a fade-in, while HidePage fades out and deactivates the object only once the fade ends.
 * IsRuning stays true while either fade is playing, and subclasses override show and hide to add
 * work before calling the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class PageBase : MonoBehaviour {
    public PageAnimation PageAnimation;

    /// <summary>
    /// Must be assigned before any show or hide call, since Awake only looks up PageAnimation.
    /// </summary>
    public CanvasGroup CanvasGroup;

    public const float InTime = 0.3f;
    public const float OutTime = 0.3f;

    public bool IsRuning;

    public bool PageOrder = true;

    public virtual void Awake() {
        PageAnimation = GetComponent<PageAnimation>();
    }

    public virtual void ShowPage() {
        IsRuning       = true;
        CanvasGroup.alpha = 0;
        // SetUpdate(true) runs the fade on unscaled time, so it still plays when Time.timeScale is
        // 0.
        CanvasGroup.DOFade(1f, InTime).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() => { IsRuning = false; });
        if (PageOrder) {
            // Moving to last sibling draws this page above the other children of its parent.
            transform.SetAsLastSibling();
        }
        gameObject.SetActive(true);
    }
    
    public virtual void ShowPageWithoutOrder() {
        IsRuning       = true;
        CanvasGroup.alpha = 0;
        CanvasGroup.DOFade(1f, InTime).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() => { IsRuning = false; });

        gameObject.SetActive(true);
    }

    public virtual void HidePage() {
        IsRuning = true;
        // Deactivation waits for the fade to finish, because an inactive object would not show the
        // fade-out.
        CanvasGroup.DOFade(0, OutTime).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() => {
               IsRuning = false;
               gameObject.SetActive(false);
           });
    }

    public virtual void Close() {
        HidePage();

        // The click sound plays as the fade-out starts, not when it ends.
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1f);
    }

    public void SetSelectButton(ref Button button) {
        button.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOn;
        button.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOn;
    }

    public void SetDeselectButton(ref Button button) {
        button.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOff;
        button.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOff;
    }

    /// <summary>
    /// Paints currentTab as off and nextTab as on, then makes currentTab refer to nextTab.
    /// </summary>
    public void ChangeTab(ref GameObject currentTab, ref GameObject nextTab) {
        currentTab.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOff;
        nextTab.GetComponent<Image>().sprite    = PageManager.Instance.ImgTabOn;

        currentTab.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOff;
        nextTab.transform.GetChild(0).GetComponent<Text>().color    = PageManager.Instance.ColorTabOn;

        // Because both tabs are ref, the caller's variable now points at the new tab.
        currentTab = nextTab;
    }

    public void ButtonScaleAnimation(RectTransform rect) {
        rect.localScale = Vector3.one;
        // Both axes yoyo forever between 1 and 1.1, with Y starting 0.2 seconds after X.
        rect.DOScaleX(1.1f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        rect.DOScaleY(1.1f, 0.3f).SetDelay(0.2f).SetLoops(-1, LoopType.Yoyo);
    }
}
