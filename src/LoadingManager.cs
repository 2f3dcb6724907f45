using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen: shown while an action runs, hidden about a second later (real time).
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public float Duration = 1f;

    public void RunLoading(Action action)
    {
        gameObject.SetActive(true);
        if (action != null) action();
        StopAllCoroutines();
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        for (float t = 0; t < Duration; t += Time.unscaledDeltaTime) yield return null;
        gameObject.SetActive(false);
    }
}
