/*
 * On Awake, makes the SKItem's OnRecyle event call the inherited Recycle.
 */
using UnityEngine;

public class Trung : GamePool<Trung> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}

}
