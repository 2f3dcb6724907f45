/*
 * Hooks the attached SKItem's OnRecyle to the inherited Recycle during Awake.
 */
using UnityEngine;

public class bonusbullet : GamePool<bonusbullet> {

    void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
