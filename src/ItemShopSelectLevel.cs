/*
 * Drives one bullet item in the pre-level shop. On wake it fills its price label from Coin and its
 * owned count from the shopBullet pref for idBullet, and a click plays a sound and passes the item
 * to ShopSelectLevel.Instance.SetSelect. Both looping tweens are built once and paused straight
 * away, so the shop can resume them with SetPlay and stop them with SetPause.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemShopSelectLevel : MonoBehaviour
{
    internal Text txtCoin;
    internal Text txtCount;
    internal Image imgEff, imgBullet;
    internal Tweener bullet, eff;
    public int idBullet;
    public int Coin;

    void Awake()
    {
        txtCoin = transform.Find("txtCoin").GetComponent<Text>();
        txtCount = transform.Find("txtCount").GetComponent<Text>();
        imgEff = transform.Find("imgEff").GetComponent<Image>();
        imgBullet = transform.Find("imgBullet").GetComponent<Image>();
        txtCoin.text = Coin + "";
        txtCount.text = "x" + PlayerPrefs.GetInt("shopBullet" + idBullet);
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            GetComponent<AudioSource>().Play();
            ShopSelectLevel.Instance.SetSelect(this);
        });

        // A loop count of -1 repeats forever. The scale yoyos between 1 and 1.05 every half
        // second, and the incremental rotation adds 180 degrees each second, giving a steady spin.
        bullet = imgBullet.transform.DOScale(1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        eff = imgEff.transform.DORotate(new Vector3(0, 0, 180), 1f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        SetPause();
    }

    internal void SetPause()
    {
        bullet.Pause();
        eff.Pause();
        // A paused tween leaves the image mid-pose, so scale and rotation are reset to make an
        // idle item look still.
        imgBullet.transform.localScale = Vector3.one;
        imgEff.transform.localRotation = Quaternion.identity;
    }

    internal void SetPlay()
    {
        bullet.Play();
        eff.Play();
    }

    internal void SaveValue()
    {
        PlayerPrefs.SetInt("shopBullet" + idBullet, PlayerPrefs.GetInt("shopBullet" + idBullet));
    }
}
