/*
 * Ship browser for the shop in which arrow clicks cycle an index through GameData.Infors with
 * wraparound, and UpdateInfor redraws the name, prices, Spine preview, particle color and visible
 * buttons. Owned ships show an Equip button, or Equipped when already selected, and unowned ones
 * show coin and dollar buy buttons. A coin purchase deducts the price, marks the ship bought,
 * saves and backs up. A dollar purchase goes through UnityIap, whose completion event does the
 * same marking when the key matches the ship on screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Spine.Unity;
using Spine;

/// <summary>
/// Per-ship entry kept in GameData.Infors; IsBougth decides whether the buy buttons or the equip
/// button show.
/// </summary>
[Serializable]
public class ShipInfo
{
    public string Name = "Ship";
    public int CoinPrice = 5000;
    public bool IsBougth = false;
    public string DolarPrice;
}
public class SpaceshipGroup : MonoBehaviour
{
    public Text TxtSpaceshipName;
    public Text TxtPrice;
    public Text TxtDolar;

    public SkeletonGraphic ImgSpaceshipIcon;

    public GameObject ButtonSelect;
    public GameObject ButtonBuyByCoin;
    public GameObject ButtonBuyByDolar;

    /// <summary>
    /// Indexes GameData.Infors, SKGameManager.Instance.SpineAnim and
    /// GameController.Instance.CatEffectColors alike, so all three lists must line up.
    /// </summary>
    private int _currentShip;

    // key save file json
    private string _saveKey = "ShipInfo";

    // effec khi chon tau
    public ParticleSystem Particle;


    #region MonoBehaviour

    void Awake()
    {


        // The IAP key list is offset by one, so ship n uses UnityIapKey.Ship[n - 1], and the guard
        // skips ship 0. Matching against the ship still shown means a purchase that completes
        // after browsing to a ship with another key marks nothing.
        UnityIap.Instance.OnPurchasingComplete += (s) =>
        {
            if (_currentShip > 0 && s == UnityIapKey.Ship[_currentShip - 1].Key)
            {
                GameData.Infors[_currentShip].IsBougth = true;
                GameData.SaveSpaceShipInfor();
                UpdateInfor();

                GameData.BackupDataToServer();
            }
        };

    }
    void Start()
    {
        UpdateInfor();
    }

    #endregion

    #region Methods

    public void ButtonNextClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);
        _currentShip++;

        // Wraps past the last ship back to 0, so with 3 ships index 2 goes to 0.
        if (_currentShip >= GameData.Infors.Count)
        {
            _currentShip = 0;
        }

        UpdateInfor();
    }

    public void ButtonPreviousClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);
        _currentShip--;

        if (_currentShip < 0)
        {
            _currentShip = GameData.Infors.Count - 1;
        }

        UpdateInfor();
    }

    private void UpdateInfor()
    {
        // player effect
        ImgSpaceshipIcon.transform.localScale = Vector3.zero;
        // Pops the preview up from zero scale with an overshoot ease on every redraw.
        ImgSpaceshipIcon.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

        TxtSpaceshipName.text = GameData.Infors[_currentShip].Name;
        TxtPrice.text = GameData.Infors[_currentShip].CoinPrice.ToString();
        TxtDolar.text = GameData.Infors[_currentShip].DolarPrice;
        ImgSpaceshipIcon.skeletonDataAsset = SKGameManager.Instance.SpineAnim[_currentShip];
        // Re-initialises the skeleton for the newly assigned asset, then toggles the component and
        // rebuilds layout so the graphic redraws.
        ImgSpaceshipIcon.Initialize(true);
        ImgSpaceshipIcon.enabled = false;
        ImgSpaceshipIcon.enabled = true;
        ImgSpaceshipIcon.Rebuild(CanvasUpdate.Layout);

        // particle change
        Particle.startColor = GameController.Instance.CatEffectColors[_currentShip];
        // check thu
        if (GameData.Infors[_currentShip].IsBougth)
        {
            ButtonSelect.SetActive(true);
            ButtonBuyByCoin.SetActive(false);
            ButtonBuyByDolar.SetActive(false);

            // The Equip state is offered only for an owned ship that is not the selected one.
            if (GameData.SelectedShip != _currentShip)
            {
                ButtonSelect.GetComponent<Image>().sprite = PageManager.Instance.ButtonOn;
                ButtonSelect.GetComponentInChildren<Text>().text = "Equip";
                ButtonSelect.GetComponentInChildren<Text>().color = PageManager.Instance.ColorButtonOn;
            }
            else
            {
                ButtonSelect.GetComponent<Image>().sprite = PageManager.Instance.ButtonOff;
                ButtonSelect.GetComponentInChildren<Text>().text = "Equipped";
                ButtonSelect.GetComponentInChildren<Text>().color = PageManager.Instance.CollorButtonOff;
            }
        }
        else
        {
            ButtonSelect.SetActive(false);
            ButtonBuyByCoin.SetActive(true);
            ButtonBuyByDolar.SetActive(true);
        }

    }

    public void ButtonSelectClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);
        GameData.SelectedShip = _currentShip;

        ButtonSelect.GetComponent<Image>().sprite = PageManager.Instance.ButtonOff;
        ButtonSelect.GetComponentInChildren<Text>().text = "Equipped";
        ButtonSelect.GetComponentInChildren<Text>().color = PageManager.Instance.CollorButtonOff;
    }

    public void ButtonCoinBuyClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);

        // Needs enough coins; otherwise the buy-coins popup opens and nothing changes.
        if (GameData.TotalCoin >= GameData.Infors[_currentShip].CoinPrice)
        {
            GameData.TotalCoin -= GameData.Infors[_currentShip].CoinPrice;
            GameData.Infors[_currentShip].IsBougth = true;
            GameData.SaveSpaceShipInfor();
            UpdateInfor();

            GameData.BackupDataToServer();
        }
        else
        {
            PageManager.Instance.PopupBuyCoin.ShowPage();
        }
    }

    public void ButtonDolarBuyClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);

        // Uses the same offset key; ownership is granted later by the purchase handler set in
        // Awake.
        UnityIap.Instance.BuyNonConsumable(UnityIapKey.Ship[_currentShip - 1].Key);
    }

    #endregion
}
