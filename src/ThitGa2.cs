/*
 * Wires OnRecyle on the sibling SKItem to this pool's Recycle in Awake.
 */
using UnityEngine;

public class ThitGa2 : GamePool<ThitGa2> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
