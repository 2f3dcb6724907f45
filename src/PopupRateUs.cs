/*
 * A rate-us popup that keeps its back-button handler registered only while shown, and stores a
 * rated flag in PlayerPrefs.
 */
using UnityEngine;

public class PopupRateUs : PageBase {
    public static bool IsRated {
        // Stored as 1 or 0, and reads false when the key is missing.
        get { return PlayerPrefs.GetInt("Rated", 0) == 1; }
        set { PlayerPrefs.SetInt("Rated", value ? 1 : 0); }
    }

    public override void ShowPage() {
        BackButtonController.AddBack(GetComponent<BackButtonEvent>());

        base.ShowPage();
    }

    public override void HidePage() {
        BackButtonController.RemoveBack(GetComponent<BackButtonEvent>());

        base.HidePage();
    }
}
