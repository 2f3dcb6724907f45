/*
 * Opens the shop panel after storing a buycoin flag of 1 in PlayerPrefs.
 */
using UnityEngine;

public class BuyCoint : MonoBehaviour {

    public GameObject PnShop;
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
    public void ShowShop()
    {
        PlayerPrefs.SetInt("buycoin", 1);
        PnShop.SetActive(true);
    }
}
