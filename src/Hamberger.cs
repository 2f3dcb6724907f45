/*
 * Registers the inherited Recycle with the attached SKItem's OnRecyle event during Awake.
 */
using UnityEngine;

public class Hamberger : GamePool<Hamberger> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}

}
