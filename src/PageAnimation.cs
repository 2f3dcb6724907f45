/*
 * Slides UI RectTransforms with DOTween over 0.3 seconds after an optional delay, then runs an
 * optional callback. The In and Run helpers jump the element to a start coordinate and tween to a
 * target, while the Out helpers tween away from the current position by an offset; all of them
 * write the shared TempAnchor field.
 */
using System;
using UnityEngine;
using DG.Tweening;
public class PageAnimation : MonoBehaviour
{
    /// <summary>
    /// Scratch position that every helper call overwrites; Vector2 is a struct, so each tween
    /// receives its own copy.
    /// </summary>
    public Vector2 TempAnchor;
    /// <summary>
    /// Empty defaults that subclasses override to play a page's entry and exit.
    /// </summary>
    public virtual void RunAnimationIn(Action calBack = null){}
    public virtual void RunAnimationOut(Action calBack = null){}

    public void RunInY(RectTransform obj, int y, Vector2 target, float delay = 0, Action callBack = null)
    {
        // The jump happens at once even when delay is positive, so the element waits at its start
        // point.
        TempAnchor.y = y;
        TempAnchor.x = obj.anchoredPosition.x;
        obj.anchoredPosition = TempAnchor;
        obj.DOAnchorPos(target, 0.3f).OnComplete((delegate()
        {
            if (callBack != null)
            {
                callBack();
            }
        })).SetDelay(delay);
    }

    public void RunInX(RectTransform obj, int x, Vector2 target, float delay = 0, Action callBack = null)
    {
        TempAnchor.x = x;
        TempAnchor.y = obj.anchoredPosition.y;
        obj.anchoredPosition = TempAnchor;
        obj.DOAnchorPos(target, 0.3f).OnComplete((delegate()
        {
            if (callBack != null)
            {
                callBack();
            }
        })).SetDelay(delay);
    }

    public void RunOutY(RectTransform obj, int y, float delay = 0, Action callBack = null)
    {
        // The offset is subtracted: anchored y 100 with y 500 tweens to -400.
        TempAnchor.y = obj.anchoredPosition.y-y;
        TempAnchor.x = obj.anchoredPosition.x;
        obj.DOAnchorPos(TempAnchor, 0.3f).OnComplete((delegate()
        {
            if (callBack != null)
            {
                callBack();
            }
        })).SetDelay(delay);
    }

    public void RunOutX(RectTransform obj, int x, float delay = 0, Action callBack = null)
    {
        TempAnchor.x =obj.anchoredPosition.x-x;
        TempAnchor.y = obj.anchoredPosition.y;
        obj.DOAnchorPos(TempAnchor, 0.3f).OnComplete((delegate()
        {
            if (callBack != null)
            {
                callBack();
            }
        })).SetDelay(delay);
    }
    
    public void Run(RectTransform obj, int x, int y, Vector2 target, float delay = 0, Action callBack = null)
    {
        // Both start coordinates are absolute, unlike RunInX and RunInY, which keep the other
        // axis.
        TempAnchor.x = x;
        TempAnchor.y = y;
        obj.anchoredPosition = TempAnchor;
        obj.DOAnchorPos(target, 0.3f).OnComplete((delegate()
        {
            if (callBack != null)
            {
                callBack();
            }
        })).SetDelay(delay);
    }
}
