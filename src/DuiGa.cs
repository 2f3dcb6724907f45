/*
 * Links this pooled object to its SKItem, so OnRecyle runs the inherited Recycle.
 */
using UnityEngine;

public class DuiGa : GamePool<DuiGa> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}

}
