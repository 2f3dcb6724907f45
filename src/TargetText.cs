/*
 * Pops up a sprite banner when the score lands on exact milestones or on demand, animating it up
 * and in, then out after three seconds. Start subscribes Check to the score event and OnDestroy
 * removes it; Show ignores calls while a banner is on screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TargetText : MonoBehaviour {
    public static TargetText Instance;
    public System.Collections.Generic.List<Sprite> Reacheds;
    public System.Collections.Generic.List<Sprite> OtherText;
    public Image Img;
    public RectTransform ImgTrans;
    private bool _isRunning = false;

    private void Start() {
        GameData.OnScoreChanged += Check;
        ImgTrans.localScale = Vector2.zero;
    }

    private void OnDestroy() {
        GameData.OnScoreChanged -= Check;
    }
    
    [ContextMenu("ShowText")]
    public void ShowText() {
        // Random.Range with ints excludes the upper bound, so any index of OtherText can come up;
        // an empty list throws.
        var ran = Random.Range(0, OtherText.Count);
        Show(OtherText[ran]);
    }

    public void Check() {
        // Only exact equality triggers, so a score that steps past 1000 without landing on it
        // shows nothing; Reacheds needs six sprites.
        if (GameData.Score == 1000) {
            Show(Reacheds[0]);
        } else if (GameData.Score == 5000) {
            Show(Reacheds[1]);
        } else if (GameData.Score == 10000) {
            Show(Reacheds[2]);
        } else if (GameData.Score == 20000) {
            Show(Reacheds[3]);
        } else if (GameData.Score == 50000) {
            Show(Reacheds[4]);
        } else if (GameData.Score == 100000) {
            Show(Reacheds[5]);
        }
    }
    
    public void Show(Sprite img) {
        if (_isRunning) return;
        Img.sprite = img;
        Img.SetNativeSize();
        _isRunning = true;
        ImgTrans.anchoredPosition = Vector2.one;
        ImgTrans.localScale = Vector3.zero;
        // SetUpdate(true) runs these tweens on unscaled time, so they still play when
        // Time.timeScale is zero.
        ImgTrans.DOAnchorPosY(100, 0.3f).SetUpdate(true);
        ImgTrans.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
        // The 3-second delay lets the pop-in finish before the shrink starts; clearing _isRunning
        // when the shrink ends allows the next banner.
        ImgTrans.DOScale(Vector3.zero, 0.3f).SetDelay(3).OnStepComplete(() => {
            _isRunning = false;
        }).SetUpdate(true);
    }
}
