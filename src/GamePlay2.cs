using UnityEngine;

public class GamePlay2 : MonoBehaviour {
	public GamePlayCtrl cls;

	// Use this for initialization
	void Awake () {
		// Only creates the keeper when none exists; later loads reuse the persisted Instance.
		if (GamePlayCtrl.Instance == null) {
			Instantiate (cls);
		}
	}
	
}
