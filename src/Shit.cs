/*
 * Recycles through the inherited method when the attached SKItem raises OnRecyle.
 */
using UnityEngine;

public class Shit : GamePool<Shit> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
