/*
 * On Awake, adds the inherited Recycle as a handler for the sibling SKItem's OnRecyle event.
 */
using UnityEngine;

public class CoinSilver : GamePool<CoinSilver> {

    void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
