/*
 * Runs the bullet shop shown before a level. The player selects one ItemShopSelectLevel, buys
 * copies with the plus button or sells them back with the minus button, and the counts live in
 * shopBullet prefs while the balance lives in the coin pref. A static Instance lets items and
 * SelectLevelManager reach the shop, and itemSelect holds the current selection. If a purchase
 * costs too much, an in-app prompt opens, and its yes button opens the coin panel. Start saves
 * every item and loads GamePlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ShopSelectLevel : MonoBehaviour, IPointerClickHandler
{
    public Button btnThem, btnGiam, btnBuyCoin, btnStart;
    public Text txtMyCoin, txtCoin;
    internal static ShopSelectLevel Instance;
    public SKPanelShop panelShop;
    public Transform trnSelect, bg1;
    internal int coin;
    internal ItemShopSelectLevel itemSelect;
    public ItemShopSelectLevel[] listItem;
    public GameObject panelInApp;
    public Button btnYes, btnNo;

    void Awake()
    {
        Instance = null;
        Instance = this;
        panelShop.gameObject.SetActive(false);
        itemSelect = null;
        UnSelect();
        coin = PlayerPrefs.GetInt("coin");
        txtCoin.text = txtMyCoin.text = coin + "";
        panelInApp.SetActive(false);
        btnYes.onClick.AddListener(() =>
        {
            panelShop.gameObject.SetActive(true);
            panelInApp.SetActive(false);
        });
        btnNo.onClick.AddListener(() =>
        {
            panelInApp.SetActive(false);
        });
        btnThem.onClick.AddListener(() =>
        {
            // The balance is reread from prefs before the price check, because SetCoin writes the
            // stored value without updating this field.
            coin = PlayerPrefs.GetInt("coin");
            btnThem.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnThem.GetComponent<AudioSource>().Play();
            if (itemSelect == null)
            {
                return;
            }
            // For example, with 100 coins an item priced 30 is bought: its count rises by one and
            // the balance falls to 70. With 20 coins the in-app prompt opens instead.
            if(itemSelect.Coin <= coin)
            {
            	ChangeValue(1);
            }
            else
            {
				panelInApp.SetActive(true);
            }
            
        });
        btnGiam.onClick.AddListener(() =>
        {
            coin = PlayerPrefs.GetInt("coin");
            btnGiam.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnGiam.GetComponent<AudioSource>().Play();
            // A sale refunds the price: ChangeValue(-1) subtracts -1 times Coin, so 70 coins with
            // a price of 30 become 100.
            ChangeValue(-1);
        });
        btnStart.onClick.AddListener(() =>
        {
            btnStart.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnStart.GetComponent<AudioSource>().Play();
            for (int i = 0; i < listItem.Length; i++)
            {
                listItem[i].SaveValue();
            }
            SceneManager.LoadScene("GamePlay");
            btnStart.transform.DOScale(0, 0.8f);
        });
        btnBuyCoin.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("buycoin", 1);
            btnBuyCoin.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyCoin.GetComponent<AudioSource>().Play();
            panelShop.gameObject.SetActive(true);
        });
        CheckShow();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject == bg1.gameObject)
        {
            // posClick drives the area test below. The 2D raycast at the mouse position, with zero
            // direction, finds the collider under the pointer.
            Vector2 posClick = Camera.main.ScreenToWorldPoint(eventData.position);
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);
            if (hit.transform != null && hit.transform.GetComponent<ItemShopSelectLevel>())
            {
                // Clearing first means SetSelect always selects the hit item instead of toggling
                // it off.
                UnSelect();
                SetSelect(hit.transform.GetComponent<ItemShopSelectLevel>());
            }
            else
            {
                // A background click within 3 world units horizontally and 3.1 vertically of the
                // origin only clears the selection. A click farther out closes the shop.
                if (Mathf.Abs(posClick.x) <= 3 && Mathf.Abs(posClick.y) <= 3.1f)
                {
                    UnSelect();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    internal void SetCoin(int value)
    {
        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + value);
        txtCoin.text = txtMyCoin.text = PlayerPrefs.GetInt("coin") + "";
    }

    void CheckShow()
    {
        if (itemSelect == null)
        {
            return;
        }
        // Minus is disabled at a count of zero, so the count cannot be sold below zero.
        btnGiam.interactable = PlayerPrefs.GetInt("shopBullet" + itemSelect.idBullet) > 0;
    }

    internal void SetSelect(ItemShopSelectLevel item)
    {
        // Selecting the current item again toggles it off.
        if (itemSelect == item)
        {
            UnSelect();
        }
        else
        {
            // Moving bg1, then the buy-coin button, then the item to the end of the sibling list
            // draws the item above the background and the background over the other items.
            // UnSelect puts bg1 first again.
            bg1.SetAsLastSibling();
            btnBuyCoin.transform.SetAsLastSibling();
            item.transform.SetAsLastSibling();
            itemSelect = item;
            trnSelect.gameObject.SetActive(true);
            btnGiam.interactable = PlayerPrefs.GetInt("shopBullet" + itemSelect.idBullet) > 0;
            item.SetPlay();
        }
    }

    internal void UnSelect()
    {
        bg1.SetAsFirstSibling();
        if (itemSelect)
        {
            itemSelect.SetPause();
        }
        itemSelect = null;
        trnSelect.gameObject.SetActive(false);
    }

    void ChangeValue(int value)
    {
        if (itemSelect == null)
        {
            return;
        }
        // A change that would take the count below zero only refreshes the minus button.
        if (PlayerPrefs.GetInt("shopBullet" + itemSelect.idBullet) + value < 0)
        {

            CheckShow();
            return;
        }

        PlayerPrefs.SetInt("shopBullet" + itemSelect.idBullet, PlayerPrefs.GetInt("shopBullet" + itemSelect.idBullet) + value);
        itemSelect.txtCount.text = "x" + PlayerPrefs.GetInt("shopBullet" + itemSelect.idBullet);
        // coin must already hold the stored balance, and both button handlers reload it before
        // calling.
        coin = coin - (value * itemSelect.Coin);
        PlayerPrefs.SetInt("coin", coin);
        txtCoin.text = txtMyCoin.text = coin + "";
        CheckShow();
    }

    internal void SetTextCoin(int value)
    {
        // Updates only txtCoin and leaves txtMyCoin unchanged.
        txtCoin.text = value + "";
    }

    internal void Show()
    {
        gameObject.SetActive(true);
        // Opening always starts with no item selected.
        UnSelect();
    }

    internal void Hiden()
    {
    }
}
