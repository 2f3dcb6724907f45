/*
 * Dims the item image and strips the button's click listeners once removeAds is 1, checking again
 * each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class CheckRemoveAds : MonoBehaviour
{
    public static CheckRemoveAds Ins;
    public Image ImgItem;
    private void Awake()
    {
        Ins = this;
    }
    private void OnEnable()
    {
        BtnRemoClick();
    }
    public void BtnRemoClick()
    {
        // GetInt returns 0 for a missing key, so an unset preference leaves the button unchanged.
        if (PlayerPrefs.GetInt("removeAds") == 1)
        {
            ImgItem.color = new Color32(255, 255, 225, 47);
            gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
