/*
 * Holds a back action that the controller or a UI click can invoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class BackButtonEvent : MonoBehaviour {
    public UnityEvent BackEvent;
    public void BackButtonClicked() {
        if (BackEvent != null) {
            BackEvent.Invoke();
        }
    }
}
