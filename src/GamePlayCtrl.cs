/*
 * Stores the most recently awakened instance statically and keeps it across scene loads.
 */
using UnityEngine;

public class GamePlayCtrl : MonoBehaviour {

	internal static GamePlayCtrl Instance;
	void Awake () {
		Instance = this;
		DontDestroyOnLoad(this);
	}
	

}
