/*
 * Sends the Escape key to the most recently added back handler. Handlers join and leave a
 * stack-like list through static helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class BackButtonController : MonoBehaviour {
    public static BackButtonController Instance;
    public List<BackButtonEvent> List;

    private void Awake() {
        Instance = this;
    }
    
    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape does nothing while the game is Ready or Waiting.
            if (SKGameManager.stateGame == StateGame.Ready ||
                SKGameManager.stateGame == StateGame.Waiting) {
                return;
            }

            else if (SKGameManager.stateGame == StateGame.GameOver || SKGameManager.stateGame == StateGame.Win) {
                // After GameOver or Win, Escape passes through only while the shop, screenshot,
                // gift or skip-level page is shown.
                if (PageManager.Instance.ShopPage.gameObject.activeInHierarchy
                    || PageManager.Instance.GamePage.Popup.ObjScreenshot.activeInHierarchy
                    || PageManager.Instance.GiftPage.gameObject.activeInHierarchy
                    || PageManager.Instance.PopupSkipLevelPage.gameObject.activeInHierarchy) {
                }
                else {
                    return;
                }
            }

            // Only the last entry fires, and an empty list does nothing.
            if (List.Count > 0 && List[List.Count - 1].BackEvent != null) {
                List[List.Count - 1].BackEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Needs Awake to have set Instance first.
    /// </summary>
    public static void AddBack(BackButtonEvent back) {
        Instance.List.Add(back);
    }

    /// <summary>
    /// Removes only the first matching entry.
    /// </summary>
    public static void RemoveBack(BackButtonEvent back) {
        Instance.List.Remove(back);
    }
}
