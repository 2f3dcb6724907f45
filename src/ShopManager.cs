/*
 * Runs a shop screen that stores a coin balance and per-type bullet stock in PlayerPrefs, under
 * "coin" and "shopBullet" plus a bullet id (0, 1, 2, 3 or 5). Start wires every button. The plus
 * and minus buttons go through ChangeValue, which buys or refunds one unit straight away by moving
 * its price between the coin balance and the stock. Each buy button adds its pending count to the
 * stock and then calls the five-argument SetCoin to charge price times count. After each change,
 * CheckShow recomputes which buttons are enabled from the stored stock and the pending counts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Shows the in-memory coin balance; it is refreshed by ChangeValue and by the one-argument
    /// SetCoin.
    /// </summary>
    public Text txtMyCoin;
    public Button btnMenu;
    public Button btnBuyBullet0;
    public Button btnBuyBullet1;
    public Button btnBuyBullet2;
    public Button btnBuyBullet3;
    public Button btnBuyBullet5;
    /// <summary>
    /// Plus buttons; the suffix on each name is the bullet id used in its PlayerPrefs key.
    /// </summary>
    public Button btnThem0;
    public Button btnThem1;
    public Button btnThem2;
    public Button btnThem3;
    public Button btnThem5;
    /// <summary>
    /// Minus buttons; each refunds one unit of the matching bullet id.
    /// </summary>
    public Button btnBot0;
    public Button btnBot1;
    public Button btnBot2;
    public Button btnBot3;
    public Button btnBot5;
    /// <summary>
    /// Shows the pending quantity for each type; LoadValue and the five-argument SetCoin reset it
    /// to "0".
    /// </summary>
    public Text txtPlus0;
    public Text txtPlus1;
    public Text txtPlus2;
    public Text txtPlus3;
    public Text txtPlus5;
    public Text txtBuyBullet0;
    public Text txtBuyBullet1;
    public Text txtBuyBullet2;
    public Text txtBuyBullet3;
    public Text txtBuyBullet5;

    public Text txtCountBullet0;
    public Text txtCountBullet1;
    public Text txtCountBullet2;
    public Text txtCountBullet3;
    public Text txtCountBullet5;

    /// <summary>
    /// Price of one unit for each bullet id, set in the Inspector.
    /// </summary>
    public int coinBullet0 = 0;
    public int coinBullet1 = 0;
    public int coinBullet2 = 0;
    public int coinBullet3 = 0;
    public int coinBullet5 = 0;
    /// <summary>
    /// Pending quantities for the buy buttons; LoadValue zeroes them during Start.
    /// </summary>
    public int countBullet0 = 0;
    public int countBullet1 = 0;
    public int countBullet2 = 0;
    public int countBullet3 = 0;
    public int countBullet5 = 0;
    public Button btnAddCoin;
    /// <summary>
    /// Copy of the PlayerPrefs "coin" value; ChangeValue edits this copy and writes it back.
    /// </summary>
    internal int coin;

    public SKPanelShop panelShop;
    public GameObject goShop;
    /// <summary>
    /// Prompt shown when a plus press cannot be afforded; its yes button swaps it for panelShop.
    /// </summary>
    public GameObject panelInAp;
    public Button btnYes, btnNo;

    public static bool PurchaseInProgress;
    private static UnityAction cachedAction;

    // Use this for initialization
    void Start()
    {
    	Instance = null;
        Instance = this;
        // The buy labels start out showing the unit price.
        txtBuyBullet0.text = coinBullet0 + string.Empty;
        txtBuyBullet1.text = coinBullet1 + string.Empty;
        txtBuyBullet2.text = coinBullet2 + string.Empty;
        txtBuyBullet3.text = coinBullet3 + string.Empty;
        txtBuyBullet5.text = coinBullet5 + string.Empty;
        btnMenu.onClick.AddListener(() =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        });

        // Another scene can set "buycoin" to 1 so that the coin panel opens on arrival; resetting
        // the flag makes it open only for that one load.
        panelShop.gameObject.SetActive(PlayerPrefs.GetInt("buycoin") == 1);
        PlayerPrefs.SetInt("buycoin", 0);

        btnAddCoin.onClick.AddListener(() =>
        {
                panelShop.gameObject.SetActive(true);
        });
        coin = PlayerPrefs.GetInt("coin");
        panelInAp.SetActive(false);
        btnYes.onClick.AddListener(() =>
        {
            panelShop.gameObject.SetActive(true);
            panelInAp.SetActive(false);
        });
        btnNo.onClick.AddListener(() =>
        {
            panelInAp.SetActive(false);
        });
        // The five buy handlers differ only in their bullet id: each adds the pending count to the
        // stored stock, shows the new total and charges for it through SetCoin.
        btnBuyBullet0.onClick.AddListener(() =>
        {
            // The stored "sound" int becomes the volume, so 1 plays at full volume and 0 mutes.
            btnBuyBullet0.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyBullet0.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("shopBullet0", PlayerPrefs.GetInt("shopBullet0") + countBullet0);
            txtCountBullet0.text = "x" + PlayerPrefs.GetInt("shopBullet0");
            // Turned off here; CheckShow inside SetCoin then keeps it off because SetCoin has just
            // set the count to 0.
            btnBuyBullet0.interactable = false;
            SetCoin(coinBullet0, txtBuyBullet0, txtCountBullet0, txtPlus0, ref countBullet0);
        });
        btnBuyBullet1.onClick.AddListener(() =>
        {
            btnBuyBullet1.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyBullet1.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("shopBullet1", PlayerPrefs.GetInt("shopBullet1") + countBullet1);
            txtCountBullet1.text = "x" + PlayerPrefs.GetInt("shopBullet1");
            btnBuyBullet1.interactable = false;
            SetCoin(coinBullet1, txtBuyBullet1, txtCountBullet1, txtPlus1, ref countBullet1);
        });
        btnBuyBullet2.onClick.AddListener(() =>
        {
            btnBuyBullet2.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyBullet2.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("shopBullet2", PlayerPrefs.GetInt("shopBullet2") + countBullet2);
            txtCountBullet2.text = "x" + PlayerPrefs.GetInt("shopBullet2");
            btnBuyBullet2.interactable = false;
            SetCoin(coinBullet2, txtBuyBullet2, txtCountBullet2, txtPlus2, ref countBullet2);
        });
        btnBuyBullet3.onClick.AddListener(() =>
        {
            btnBuyBullet3.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyBullet3.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("shopBullet3", PlayerPrefs.GetInt("shopBullet3") + countBullet3);
            txtCountBullet3.text = "x" + PlayerPrefs.GetInt("shopBullet3");
            btnBuyBullet3.interactable = false;
            SetCoin(coinBullet3, txtBuyBullet3, txtCountBullet3, txtPlus3, ref countBullet3);
        });
        btnBuyBullet5.onClick.AddListener(() =>
        {
            btnBuyBullet5.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
            btnBuyBullet5.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("shopBullet5", PlayerPrefs.GetInt("shopBullet5") + countBullet5);
            txtCountBullet5.text = "x" + PlayerPrefs.GetInt("shopBullet5");
            btnBuyBullet5.interactable = false;
            SetCoin(coinBullet5, txtBuyBullet5, txtCountBullet5, txtPlus5, ref countBullet5);
        });
        btnThem0.onClick.AddListener(() =>
        {
            // Buys only when the balance covers one unit; with 40 coins and a price of 50 the
            // prompt opens instead and nothing is charged.
            if (coinBullet0 <= coin)
                ChangeValue(0, 1, txtCountBullet0, coinBullet0);
            else
                panelInAp.SetActive(true);
        });
        btnThem1.onClick.AddListener(() =>
        {
            if (coinBullet1 <= coin)
                ChangeValue(1, 1, txtCountBullet1, coinBullet1);
            else
                panelInAp.SetActive(true);
        });
        btnThem2.onClick.AddListener(() =>
        {
            if (coinBullet2 <= coin)
                ChangeValue(2, 1, txtCountBullet2, coinBullet2);
            else
                panelInAp.SetActive(true);
        });
        btnThem3.onClick.AddListener(() =>
        {
            if (coinBullet3 <= coin)
                ChangeValue(3, 1, txtCountBullet3, coinBullet3);
            else
                panelInAp.SetActive(true);
        });
        btnThem5.onClick.AddListener(() =>
        {
            if (coinBullet5 <= coin)
                ChangeValue(5, 1, txtCountBullet5, coinBullet5);
            else
                panelInAp.SetActive(true);
        });
        // Refunds have no balance check; CheckShow disables these buttons once the stored stock
        // reaches 0, so the stock cannot be pressed below zero.
        btnBot0.onClick.AddListener(() =>
        {
            ChangeValue(0, -1, txtCountBullet0, coinBullet0);
        });
        btnBot1.onClick.AddListener(() =>
        {
            ChangeValue(1, -1, txtCountBullet1, coinBullet1);
        });
        btnBot2.onClick.AddListener(() =>
        {
            ChangeValue(2, -1, txtCountBullet2, coinBullet2);
        });
        btnBot3.onClick.AddListener(() =>
        {
            ChangeValue(3, -1, txtCountBullet3, coinBullet3);
        });
        btnBot5.onClick.AddListener(() =>
        {
            ChangeValue(5, -1, txtCountBullet5, coinBullet5);
        });

        coin = PlayerPrefs.GetInt("coin");
        txtMyCoin.text = coin + string.Empty;
        // LoadValue must run before CheckShow so that the zeroed pending counts leave every buy
        // button disabled at start.
        LoadValue();
        CheckShow();
    }

    /// <summary>
    /// Set by Start to the shop whose Start ran most recently, and null until then.
    /// </summary>
    internal static ShopManager Instance = null;

    /// <summary>
    /// Charges value times count against the stored balance: a price of 30 with count 2 removes 60.
    /// It then shows the price again in txtCoinValue, clears txtCount and the pending count, and
    /// refreshes the buttons. This overload writes only PlayerPrefs; the coin field and txtMyCoin
    /// are left as they were.
    /// </summary>
    internal void SetCoin(int value, Text txtCoinValue, Text txtValue, Text txtCount, ref int count)
    {
        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - value * count);
        txtCoinValue.text = value + string.Empty;
        txtCount.text = 0 + string.Empty;
        count = 0;
        CheckShow();
    }

    /// <summary>
    /// Adds a signed amount to the stored balance, then reloads the coin field and its label from
    /// PlayerPrefs.
    /// </summary>
    internal void SetCoin(int value)
    {
        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + value);
        coin = PlayerPrefs.GetInt("coin");
        txtMyCoin.text = PlayerPrefs.GetInt("coin") + string.Empty;
    }

    /// <summary>
    /// Moves one unit in either direction. With a price of 50 and 200 coins, value 1 leaves 150
    /// coins and adds one to the stock; value -1 leaves 250 and removes one. It saves both the
    /// balance and the stock before refreshing the buttons.
    /// </summary>
    private void ChangeValue(int idBullet, int value, Text txtValue, int valueCoin)
    {
        coin -= valueCoin * value;
        // The key is built from the id, so id 5 reads and writes "shopBullet5".
        PlayerPrefs.SetInt("shopBullet" + idBullet, PlayerPrefs.GetInt("shopBullet" + idBullet) + value);
        txtValue.text = "x" + PlayerPrefs.GetInt("shopBullet" + idBullet);
        txtMyCoin.text = coin + string.Empty;
        PlayerPrefs.SetInt("coin", coin);
        CheckShow();
    }

    /// <summary>
    /// Shows each stored stock as "x" plus its count, then clears every pending count and its
    /// label.
    /// </summary>
    private void LoadValue()
    {
        txtCountBullet0.text = PlayerPrefs.GetInt("shopBullet0") == 0 ? "x0" : "x" + PlayerPrefs.GetInt("shopBullet0");
        txtCountBullet1.text = PlayerPrefs.GetInt("shopBullet1") == 0 ? "x0" : "x" + PlayerPrefs.GetInt("shopBullet1");
        txtCountBullet2.text = PlayerPrefs.GetInt("shopBullet2") == 0 ? "x0" : "x" + PlayerPrefs.GetInt("shopBullet2");
        txtCountBullet3.text = PlayerPrefs.GetInt("shopBullet3") == 0 ? "x0" : "x" + PlayerPrefs.GetInt("shopBullet3");
        txtCountBullet5.text = PlayerPrefs.GetInt("shopBullet5") == 0 ? "x0" : "x" + PlayerPrefs.GetInt("shopBullet5");

        countBullet0 = countBullet1 = countBullet2 = countBullet3 = countBullet5 = 0;
        txtPlus0.text = txtPlus1.text = txtPlus2.text = txtPlus3.text = txtPlus5.text = "0";
    }

    /// <summary>
    /// A minus button works only while its type has stock to refund, and a buy button only while
    /// its pending count is positive.
    /// </summary>
    private void CheckShow()
    {
        btnBot0.interactable = PlayerPrefs.GetInt("shopBullet0") > 0;
        btnBot1.interactable = PlayerPrefs.GetInt("shopBullet1") > 0;
        btnBot2.interactable = PlayerPrefs.GetInt("shopBullet2") > 0;
        btnBot3.interactable = PlayerPrefs.GetInt("shopBullet3") > 0;
        btnBot5.interactable = PlayerPrefs.GetInt("shopBullet5") > 0;

        btnBuyBullet0.interactable = countBullet0 > 0;
        btnBuyBullet1.interactable = countBullet1 > 0;
        btnBuyBullet2.interactable = countBullet2 > 0;
        btnBuyBullet3.interactable = countBullet3 > 0;
        btnBuyBullet5.interactable = countBullet5 > 0;
    }
}
