/*
 * Provides a lazily created singleton whose virtual ad and analytics methods only write a console
 * message, so a subclass can override them with real behaviour.
 */
using UnityEngine;

public class AdsBase : MonoBehaviour {
    private static AdsBase _instanceOfAdsBase;

    public static AdsBase instance {
        get {
            // AddComponent runs Awake at once on the new active object, and Awake assigns the
            // static field, so the value returned below is set.
            if (_instanceOfAdsBase == null) {
                new GameObject("RenvezaSDK").AddComponent<AdsBase>();
            }

            return _instanceOfAdsBase;
        }
    }

    /// <summary>
    /// Each instance overwrites the shared reference, so the most recently awakened one wins; an
    /// overriding Awake must call base to register.
    /// </summary>
    public virtual void Awake() {
        _instanceOfAdsBase = this;
    }

    public virtual void ShowFull() {
        Debug.Log("Show full ok");
    }

    public virtual void ShowBanner() {
        Debug.Log("Show banner ok");
    }

    public virtual void HideBanner() {
        Debug.Log("Hide banner ok");
    }

    public virtual void ShowVideo() {
        Debug.Log("Show video ok");
    }

    public virtual void ShowUnityVideo() {
        Debug.Log("Show unity video ok");
    }

    public virtual void ShowMoregamne() {
        Debug.Log("Show moregame");
    }

    public virtual void HideMoreGame() {
        Debug.Log("Hide moregame");
    }

    public virtual void GaLogEvent(string eventCategory, string eventAction) {
        Debug.Log("Show google analytic ok");
    }

    public virtual void GaLogScreen(string screenName) {
        Debug.Log("Ga log screen: " + screenName);
    }
}
