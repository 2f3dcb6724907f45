// Stand-in for LeanTween (Dented Pixel's tweening library): written from the game's calls.
using System;
using UnityEngine;

public static class LeanTween
{
    // Calls the action each frame with the value going linearly from→to over time (scaled); stops if the object is destroyed.
    public static void value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var t = DG.Tweening.TweenManager.Add(gameObject, time, () => 0, u => callOnUpdate(from + (to - from) * u));
        t.ease = DG.Tweening.Ease.Linear;
    }
}
