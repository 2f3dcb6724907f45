/*
 * Subscribes the inherited Recycle to this object's SKItem OnRecyle event on Awake.
 */
using UnityEngine;

public class CoinGold : GamePool<CoinGold> {

    void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
