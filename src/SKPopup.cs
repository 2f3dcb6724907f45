/*
 * Coin-based continue popup. Show sets the price and scales in the panel, then the two buttons in
 * turn. The coin button pays from the saved coin balance and reinitialises the player, or opens a
 * panel offering the shop when coins run short. Every button writes buycoin 1 to PlayerPrefs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SKPopup : MonoBehaviour
{
    public Button btnShowVideo, btnCoin, btnExit;
    public GameObject panelMoreCoin;
    public SKPanelShop panelShop;
    public Button btnYes, btnNo;

    public Text txtValue;
    /// <summary>
    /// Price set by Show and charged by the coin button.
    /// </summary>
    private int value;

    private void Start()
    {
        panelMoreCoin.SetActive(false);
        btnShowVideo.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
        });
        btnCoin.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
            var coinCurrent = PlayerPrefs.GetInt("coin");
            // The balance is checked before deducting, so the stored coin count never goes
            // negative from here.
            if (coinCurrent - value >= 0)
            {
                PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - value);
                SKPlayerController.Instance.OnInit();
                Hiden();
            }
            else
            {
                ShowMsg();
            }
        });
        btnExit.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
            Hiden();
        });
        btnYes.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
            panelShop.gameObject.SetActive(true);
            panelMoreCoin.SetActive(false);
        });
        btnNo.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
            panelMoreCoin.SetActive(false);
        });
    }

    public void Continue()
    {
        SKPlayerController.Instance.OnInit();
        Hiden();
    }

    private void Hiden()
    {
        // Shrinks the first child to zero before deactivating the popup, so Show must reset that
        // scale.
        transform.GetChild(0).DOScale(0, .2f).OnComplete(() =>
          {
              gameObject.SetActive(false);
          });
    }

    private void ShowMsg()
    {
        panelMoreCoin.SetActive(true);
    }

    internal void Show(int prvalue = 500)
    {
        // The video button is clickable only when no lives remain; the default price is 500.
        btnShowVideo.interactable = SKGameManager.Instance.Life == 0;
        value = prvalue;
        txtValue.text = value + string.Empty;
        transform.GetChild(0).localScale = Vector3.zero;
        // Both buttons start at zero scale, so they appear only after the panel tween completes.
        btnShowVideo.transform.localScale = btnCoin.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        transform.GetChild(0).DOScale(1, .5f).OnComplete(() =>
        {
            btnShowVideo.transform.DOScale(1, 0.3f).OnComplete(() =>
            {
                btnCoin.transform.DOScale(1, 0.3f);
            });
        });
    }
}
