/*
 * Adds the inherited Recycle to the SKItem's OnRecyle event when awakened.
 */
using UnityEngine;

public class ThitGa1 : GamePool<ThitGa1> {

	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}

}
