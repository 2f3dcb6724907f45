/*
 * Drives the menu, level-select, shop and gameplay scenes through World's Load, Do, WaitFor and
 * Obj helpers, then checks the stored PlayerPrefs keys, the shown texts and which objects are
 * present. Small helpers read and seed prefs, and Round and StartRound bring a map into the Play
 * state. Win builds on Round: it forces the Win state with a chosen score and coin total and
 * records each coin text the panel shows while counting up. Tests that need a restart call NewApp,
 * so what carries over is the prefs and the backup server's stored values.
 */
using System.Collections.Generic;
using System.Linq;
using ElsaLia.Script.SK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Win and pause panels, level select, the shops, the store, ads and the back key.
public class MenuShopTests : World
{
    /// <summary>
    /// Reads a stored int; a key never set reads as 0, which checks such as shopBullet5 before any
    /// buy depend on.
    /// </summary>
    static int P(string key) => PlayerPrefs.GetInt(key);

    /// <summary>
    /// Seeds prefs before a scene loads so its start-up code reads them; if a key repeats, the last
    /// write wins.
    /// </summary>
    static void Prefs(params (string k, int v)[] kv)
    {
        foreach (var (k, v) in kv) PlayerPrefs.SetInt(k, v);
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static bool On(string name) => Obj(name) != null;

    /// <summary>
    /// Counts non-overlapping occurrences of s in Log by the length lost when all are removed: a
    /// 30-character message logged twice shortens Log by 60, giving 2. An empty s throws in
    /// Replace.
    /// </summary>
    int Count(string s) => (Log.Length - Log.Replace(s, "").Length) / s.Length;

    // Starts an arcade round of map 5 and waits until it plays.
    void Round()
    {
        // Only a missing key gets the default, so a test that seeded its own map keeps it;
        // WinRules needs this for maps 3 and 27.
        if (!PlayerPrefs.HasKey("map")) PlayerPrefs.SetInt("map", 5);
        Load("GamePlay");
        StartRound();
    }

    void StartRound()
    {
        Do("click ButtonStart", "wait 1.5", "down 0 -3", "up");
        // Waiting up to 5 seconds for Play, with the log as the message, makes a round that never
        // starts fail here instead of in a later step.
        Assert.True(WaitFor(() => State == SKEnumDefineGame.StateGame.Play, 5), Log);
    }

    /// <summary>
    /// Coin texts seen during Win's count-up, in order and without consecutive repeats; xUnit
    /// builds a new instance for each test, so it starts empty every time.
    /// </summary>
    readonly List<string> counted = new List<string>();

    // Ends the round as its last wave does, with this score and these coins (late ones caught after the
    // win), and waits for the count-up.
    SKPanelWin Win(int score, int coin, int late = 0)
    {
        Round();
        GameData.Score = score;
        // Coins are split around the state change, e.g. Win(300, 20, 5) sets 15, fires Win, then
        // adds 5, and the panel must still count up to 20.
        GameData.Coin = coin - late;
        SKGameManager.Instance.ChangeState(SKEnumDefineGame.StateGame.Win);
        GameData.Coin += late;
        var win = GamePage.Instance.Popup.PanelWin;
        Assert.True(WaitFor(() =>
        {
            // Adds a text only when it differs from the last recorded one, so each step of the
            // count-up appears once.
            if (counted.LastOrDefault() != win.txtCoin.text) counted.Add(win.txtCoin.text);
            // Done once the panel is active, its coin text equals the full total and btnNext has
            // reached full scale; 12 seconds bound the whole animation.
            return win.gameObject.activeInHierarchy && win.txtCoin.text == coin.ToString() && win.btnNext.transform.localScale.x == 1;
        }, 12), Log);
        return win;
    }

    // ---- win panel ----

    [Fact]
    public void WinSavesTheBestUnlocksTheNextMapCountsCoinsAndGoesNext()
    {
        // Starting with 40 coins and winning 20 on map 5 must leave 60 in total and unlock map 6.
        Prefs(("map", 5), ("max_map", 5), ("highScore5", 100), ("coin", 40));
        var win = Win(300, 20, 5);
        Assert.Equal(300, P("highScore5"));
        Assert.Equal("300", win.txtHighScore.text);
        Assert.Equal(300, P("maxScore"));
        Assert.Equal(6, P("max_map"));
        Assert.Equal(60, GameData.TotalCoin);
        Assert.True(counted.Count > 2 && counted[1] != "20", string.Join(",", counted)); // counted up, not set at once
        // Next moves the stored map up to the newly unlocked 6 and opens level select, not a new
        // round.
        Do("click btnNext", "wait 0.5");
        Assert.Equal(6, P("map"));
        Assert.Equal("SelectLevel", Scene);
    }

    /// <summary>
    /// Each row names a win-panel button, the scene it must load and the page that must then be
    /// shown.
    /// </summary>
    [Theory]
    [InlineData("btnHome", "Menu", "HomePage")]
    [InlineData("btnReplay", "GamePlay", "StartArcadePage")]
    public void WinButtonsLeaveTheRound(string button, string scene, string page)
    {
        Win(10, 0);
        Do("click " + button, "wait 0.5");
        Assert.Equal(scene, Scene);
        Assert.True(On(page));
        Assert.False(On("PanelWin"));
    }

    // Best only on a strictly higher score, max_map never lowered, map 27 wraps to 1; OpenLevel raises only.
    [Theory]
    [InlineData(3, 10, 900, 300, 900, 10, 3)]
    [InlineData(27, 27, 0, 50, 50, 28, 1)]
    public void WinRules(int map, int maxMap, int best, int score, int newBest, int newMax, int newMap)
    {
        // maxScore starts at 2000, above both scores, so its check shows a lower score does not
        // overwrite it.
        Prefs(("map", map), ("max_map", maxMap), ("highScore" + map, best), ("maxScore", 2000));
        var win = Win(score, 0);
        Assert.Equal(SKGameManager.Instance.txtTime.text, win.txtTime.text); // filled on a short count
        Assert.Equal(newBest, P("highScore" + map));
        Assert.Equal(newMax, P("max_map"));
        Assert.Equal(newMap, P("map"));
        Assert.Equal(2000, P("maxScore"));
        var page = PageManager.Instance.ArcadeMapPage;
        // With newMax 10, opening level 9 leaves max_map at 10, while opening level 10 raises it
        // to 11.
        page.OpenLevel(newMax - 1);
        Assert.Equal(newMax, P("max_map"));
        page.OpenLevel(newMax);
        Assert.Equal(newMax + 1, P("max_map"));
    }

    // ---- pause panel ----

    [Fact]
    public void PauseFreezesResumesSavesTogglesAndLeaves()
    {
        Round();
        // Waits for enemies so the freeze check compares real positions rather than an empty list.
        Assert.True(WaitFor(() => SKLoadMap.Instance.GetListEnemy().Count > 0, 10));
        Do("click btnPause");
        Assert.Equal(SKEnumDefineGame.StateGame.Pause, State);
        Assert.Equal(0, Time.timeScale);
        var at = SKLoadMap.Instance.GetListEnemy().Select(e => e.transform.position).ToList();
        var clock = Txt("txtTime");
        // With timeScale at 0, two seconds of waiting must move no enemy and leave the clock text
        // as it was.
        Wait(2);
        Assert.Equal(at, SKLoadMap.Instance.GetListEnemy().Select(e => e.transform.position).ToList());
        Assert.Equal(clock, Txt("txtTime"));
        // One click on each stores 1 for sound and music, after which the game manager's
        // AudioSource is expected at volume 0.5.
        Do("click btnSound", "click btnMusic");
        Assert.Equal(1, P("sound"));
        Assert.Equal(1, P("music"));
        Assert.Equal(0.5f, SKGameManager.Instance.GetComponent<AudioSource>().volume);
        Assert.True(SoundController.Instance.OnSound && SoundController.Instance.OnMusic);
        // A second click on sound stores 0 again, so the button toggles and does not only switch
        // on.
        Do("click btnSound");
        Assert.Equal(0, P("sound"));
        Assert.False(SoundController.Instance.OnSound);
        Do("click btnPlay", "wait 0.5");
        Assert.Equal(SKEnumDefineGame.StateGame.Play, State);
        Assert.Equal(1, Time.timeScale);
        Assert.False(On("PanelPause"));
        Wait(2);
        // After resuming, the clock text must change within two seconds, showing time runs again.
        Assert.NotEqual(clock, Txt("txtTime"));
        // Again reloads GamePlay on its start page, so StartRound is needed before the next pause.
        Do("click btnPause", "click btnAgain", "wait 0.5");
        Assert.Equal("GamePlay", Scene);
        Assert.True(On("StartArcadePage"));
        StartRound();
        Do("click btnPause", "click btnMenu", "wait 0.5");
        Assert.Equal("Menu", Scene);
        Assert.True(On("HomePage"));
        // Leaving to the menu from pause must put timeScale back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    // ---- level select ----

    [Fact]
    public void LevelSelectUnlocksUpToMaxMapMarksTheCurrentAndFliesToTheClickedOne()
    {
        // With max_map 5 and map 3, levels 1 to 5 are open and the goEff marker sits on level 3.
        Prefs(("max_map", 5), ("map", 3));
        Load("SelectLevel");
        Assert.Equal("btnLevel3", Obj("goEff").transform.parent.name);
        Assert.False(On("ShopSelectLevel"));
        Assert.True(Obj("btnLevel5").GetComponent<Button>().interactable);
        // Level 6 is above max_map, so clicking it leaves map at 3.
        Do("click btnLevel6");
        Assert.Equal(3, P("map"));
        // The click on level 2, only 0.3 s after level 4, does not change the map: it stays 4.
        Do("click btnLevel4", "wait 0.3", "click btnLevel2");
        Assert.Equal(4, P("map"));
        // phiThuyen is already lined up with level 4 along x, and by the time the shop opens it
        // has moved below y = -9.
        Assert.Equal(Obj("btnLevel4").transform.position.x, Obj("phiThuyen").transform.position.x);
        Assert.True(WaitFor(() => On("ShopSelectLevel"), 3));
        Assert.True(Obj("phiThuyen").transform.position.y < -9);
    }

    // First run (no max_map) and a stored map above 30 both start over at level 1.
    [Fact]
    public void LevelSelectStartsOverOnFirstRunOrABadMap()
    {
        Load("SelectLevel");
        Assert.Equal(1, P("max_map"));
        Assert.Equal(1, P("map"));
        Assert.Equal("btnLevel1", Obj("goEff").transform.parent.name);
        // A map of 31 is above the 30 limit, so even with max_map 9 both reset to 1.
        Prefs(("max_map", 9), ("map", 31));
        Load("SelectLevel");
        Assert.Equal(1, P("max_map"));
        Assert.Equal(1, P("map"));
    }

    // ---- pre-level shop ----

    void OpenLevelShop(string level = "btnLevel1")
    {
        Do("click " + level);
        // Clicking a level opens the pre-level shop only after a transition; 3 seconds bound the
        // wait.
        Assert.True(WaitFor(() => On("ShopSelectLevel"), 3));
    }

    /// <summary>
    /// Null when no item is chosen; tests compare its name to see which item is selected.
    /// </summary>
    static ItemShopSelectLevel Selected => ShopSelectLevel.Instance.itemSelect;

    [Fact]
    public void PreLevelShopSelectsBuysReturnsAndStarts()
    {
        Prefs(("max_map", 3), ("map", 1), ("coin", 2500));
        Load("SelectLevel");
        OpenLevelShop();
        Do("click item1");
        Assert.Equal("item1", Selected.name);
        Assert.True(On("trnSelect"));
        // One item1 costs 1000 here: 2500 becomes 1500, and its count text reads x1.
        Do("click btnThem");
        Assert.Equal(1, P("shopBullet1"));
        Assert.Equal(1500, P("coin"));
        Assert.Equal("1500", Txt("txtMyCoin"));
        Assert.Equal("x1", Selected.txtCount.text);
        // Returning the item refunds its full price, bringing coins back to 2500.
        Do("click btnGiam");
        Assert.Equal(0, P("shopBullet1"));
        Assert.Equal(2500, P("coin"));
        // A second click on the selected item clears the selection.
        Do("click item1");
        Assert.Null(Selected);
        // The background finds an item under the pointer by a physics raycast.
        Do("click bg1 -1.5 -1");
        // The point (-1.5, -1) on bg1 lies over item3, so item3 becomes selected.
        Assert.Equal("item3", Selected.name);
        // A point over no item clears the selection and hides the trnSelect marker.
        Do("click bg1 0 -2.5");
        Assert.Null(Selected);
        Assert.False(On("trnSelect"));
        // A click on bg1 at (0, 5) closes the shop.
        Do("click bg1 0 5");
        Assert.False(On("ShopSelectLevel"));
        OpenLevelShop("btnLevel2");
        // Item3 costs 1200: 2500 - 1200 = 1300 remains when the round starts, and map becomes 2
        // from the level clicked.
        Do("click item3", "click btnThem", "click btnStart", "wait 0.5");
        Assert.Equal("GamePlay", Scene);
        Assert.Equal(2, P("map"));
        Assert.Equal(1, P("shopBullet3"));
        Assert.Equal(1300, P("coin"));
    }

    // Exact balance buys; a shortfall opens the in-app panel (Yes: coin panel); no return below zero.
    [Fact]
    public void PreLevelShopLimits()
    {
        Prefs(("max_map", 3), ("map", 1), ("coin", 1200));
        Load("SelectLevel");
        OpenLevelShop();
        // 1200 coins buy exactly one item3, leaving 0.
        Do("click item3", "click btnThem");
        Assert.Equal(0, P("coin"));
        Assert.Equal(1, P("shopBullet3"));
        // With 0 coins a second buy is refused and opens panelInApp instead, stock unchanged.
        Do("click btnThem");
        Assert.True(On("panelInApp"));
        Assert.Equal(1, P("shopBullet3"));
        Do("click btnNo");
        Assert.False(On("panelInApp"));
        // Yes closes the in-app panel and opens the coin shop panel SKPanelShop.
        Do("click btnThem", "click btnYes");
        Assert.False(On("panelInApp"));
        Assert.True(On("SKPanelShop"));
        // Returning the one item3 refunds 1200; with stock at 0 the return button then becomes
        // non-interactable.
        Do("click btnGiam");
        Assert.Equal(1200, P("coin"));
        Assert.False(Obj("btnGiam").GetComponent<Button>().interactable);
        // Invoking the handler directly bypasses interactable, showing the handler itself keeps
        // stock at 0 and coins at 1200.
        ShopSelectLevel.Instance.btnGiam.onClick.Invoke();
        Assert.Equal(0, P("shopBullet3"));
        Assert.Equal(1200, P("coin"));
    }

    // ---- bullet shop ----

    [Fact]
    public void BulletShopBuysAndReturnsPerKindAgainstTheBalance()
    {
        Prefs(("coin", 2500), ("shopBullet0", 2));
        Load("Shop");
        Assert.Equal("2500", Txt("txtMyCoin"));
        Assert.Equal("x2", Txt("txtCountBullet0"));
        // Prices traced from the asserts: kind 3 costs 1200 (2500 to 1300), returning a kind 0
        // gives back 1000 (1300 to 2300), and kind 5 costs more than 2300.
        Do("click btnThem3");
        Assert.Equal(1, P("shopBullet3"));
        Assert.Equal(1300, P("coin"));
        Assert.Equal("x1", Txt("txtCountBullet3"));
        // Owning one kind 3 makes its return button usable.
        Assert.True(Obj("btnBot3").GetComponent<Button>().interactable);
        Do("click btnBot0");
        Assert.Equal(1, P("shopBullet0"));
        Assert.Equal(2300, P("coin"));
        Assert.Equal("2300", Txt("txtMyCoin"));
        Do("click btnThem5");
        // This scene's panel is named panelInAp, unlike panelInApp in level select.
        Assert.True(On("panelInAp"));
        Assert.Equal(0, P("shopBullet5"));
        Do("click btnYes");
        Assert.True(On("SKPanelShop"));
        Do("click btnMenu", "wait 0.2");
        Assert.Equal("Menu", Scene);
    }

    // Exact balance buys; shortfall keeps stock and balance; the return button stops at zero.
    [Fact]
    public void BulletShopLimits()
    {
        Prefs(("coin", 1000));
        Load("Shop");
        // With none owned, btnBot1 starts non-interactable.
        Assert.False(Obj("btnBot1").GetComponent<Button>().interactable);
        // Kind 1 costs exactly 1000, so the buy succeeds and leaves 0.
        Do("click btnThem1");
        Assert.Equal(0, P("coin"));
        Do("click btnThem1");
        Assert.True(On("panelInAp"));
        Assert.Equal(1, P("shopBullet1"));
        Assert.Equal(0, P("coin"));
        // The second btnBot1 click finds stock 0 and changes nothing, so only one refund of 1000
        // is made.
        Do("click btnNo", "click btnBot1", "click btnBot1");
        Assert.Equal(0, P("shopBullet1"));
        Assert.Equal(1000, P("coin"));
        Assert.False(Obj("btnBot1").GetComponent<Button>().interactable);
    }

    // ---- ship shop ----

    [Fact]
    public void ShipShopTabsBrowsesBuysWithCoinsEquipsAndRestores()
    {
        Prefs(("coin", 6000));
        Load("Menu");
        // The shop opens on the spaceship tab; switching tabs shows one group and hides the other,
        // and the active tab's sprite is tabOn.
        Do("click BtnShop");
        Assert.True(On("SpaceshipGroup"));
        Do("click ButtonBullet");
        Assert.True(On("BulletGroup"));
        Assert.False(On("SpaceshipGroup"));
        Assert.Equal("tabOn", Obj("ButtonBullet").GetComponent<Image>().sprite.name);
        Do("click ButtonSpaceship");
        Assert.True(On("SpaceshipGroup"));
        Assert.False(On("BulletGroup"));
        Assert.Equal("Falcon", Txt("TxtSpaceshipName"));
        Assert.True(On("ButtonSelect"));
        // Manic Rider is not owned, so ButtonSelect is hidden.
        Do("click ButtonNext");
        Assert.Equal("Manic Rider", Txt("TxtSpaceshipName"));
        Assert.False(On("ButtonSelect"));
        // Buying with coins takes 5000 (6000 to 1000), stores ShipInfo1 as 1 and sends the new
        // total to BackupServer as the string 1000.
        Do("click ButtonBuyByCoin");
        Assert.Equal(1000, GameData.TotalCoin);
        Assert.Equal(1, P("ShipInfo1"));
        Assert.Equal("1000", BackupServer.Stored["coin"]);
        Assert.True(On("ButtonSelect"));
        Assert.False(On("ButtonBuyByCoin"));
        Do("click ButtonSelect");
        Assert.Equal(1, GameData.SelectedShip);
        Assert.Equal("Equipped", Txt("ButtonSelectLabel"));
        // A restart: the saved flags bring the ship back owned and equipped.
        Engine.Reset();
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        NewApp();
        Load("Menu");
        // One step from the first ship reaches Manic Rider again, now shown as Equipped from the
        // saved flags.
        Do("click BtnShop", "click ButtonNext");
        Assert.Equal("Equipped", Txt("ButtonSelectLabel"));
        // Two steps back from Manic Rider land on Gold Digger, the ship at index 2, so moving past
        // the first ship wraps round.
        Do("click ButtonPrevious", "click ButtonPrevious");
        Assert.Equal("Gold Digger", Txt("TxtSpaceshipName"));
        // 1000 coins are too few for Gold Digger: the buy-coin popup opens and coins and ownership
        // stay as they were.
        Do("click ButtonBuyByCoin");
        Assert.True(On("PopupBuyCoin"));
        Assert.Equal(1000, GameData.TotalCoin);
        Assert.False(GameData.Infors[2].IsBougth);
        // Restore does not grant a ship that was never bought.
        Do("click ButtonRestore");
        Assert.False(GameData.Infors[2].IsBougth);
        Assert.Equal(0, P("ShipInfo2"));
    }

    // Unpaid: nothing bought, coins kept, a second try reaches the store again; paid: bought and saved.
    [Fact]
    public void ShipBoughtWithMoneyFailsUnpaid()
    {
        Prefs(("coin", 100));
        Load("Menu");
        // Both dollar-buy clicks must reach the store and fail; Count checks that two failures
        // were logged.
        Do("click BtnShop", "click ButtonNext", "click ButtonBuyByDolar", "click ButtonBuyByDolar");
        Assert.Equal(2, Count("OnPurchaseFailed: FAIL. Product: 'com.example.game.manicrider'"));
        Assert.False(GameData.Infors[1].IsBougth);
        Assert.Equal(0, P("ShipInfo1"));
        Assert.Equal(100, GameData.TotalCoin);
        Assert.True(On("ButtonBuyByDolar"));
        // Completing the purchase through the purchasing module grants the ship and leaves coins
        // at 100.
        Assert.True(StandardPurchasingModule.TestCompletePurchase(Application.identifier + ".manicrider"));
        Assert.Equal(1, P("ShipInfo1"));
        Assert.True(On("ButtonSelect"));
        Assert.Equal(100, GameData.TotalCoin);
        // Saved flags lost, the store still holds the receipt: restore brings the ship back.
        PlayerPrefs.DeleteKey("ShipInfo1");
        NewApp();
        Do("click ButtonRestore");
        Assert.Equal(1, P("ShipInfo1"));
    }

    // ---- store ----

    // Unpaid: every buy reaches the store and fails, also after a reload; paid (the stand-in's test call):
    // a coin pack adds its amount once, remove-ads sets its key.
    [Fact]
    public void StoreFailsUnpaidAndGrantsPaidCoinPacksAndRemoveAdsAcrossReloads()
    {
        Prefs(("max_map", 1), ("coin", 100));
        Load("SelectLevel");
        // The purchasing layer must report initialisation before any buy is tried.
        Assert.Contains("OnInitialized: PASS", Log);
        OpenLevelShop();
        // The store declines payment in this run, so the coin pack fails and coins stay 100.
        Do("click btnBuyCoin", "click BtnCoin30000");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.example.game.coin30000', PurchaseFailureReason: PaymentDeclined", Log);
        Assert.Equal(100, P("coin"));
        // A completed purchase adds 30000 once: 100 + 30000 = 30100.
        Assert.True(StandardPurchasingModule.TestCompletePurchase(Application.identifier + ".coin30000"));
        Assert.Equal(30100, P("coin"));
        // RemoveAds is clicked twice after leaving the coin panel; both attempts must reach the
        // store and fail.
        Do("click btnBack", "wait 0.2", "click BtnRemoveAds", "click BtnRemoveAds");
        Assert.Equal(2, Count("OnPurchaseFailed: FAIL. Product: 'com.example.game.removeads'"));
        Assert.Equal(0, P("removeAds"));
        Assert.True(StandardPurchasingModule.TestCompletePurchase(Application.identifier + ".removeads"));
        // Remove-ads sets its key without touching coins.
        Assert.Equal((1, 30100), (P("removeAds"), P("coin")));
        // An id with no matching product logs a failure instead of buying.
        UnityIap.Instance.BuyConsumable(".unknown");
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", Log);
    }

    // ---- ads and analytics ----

    [Fact]
    public void AdsCallsReachAdsBaseAndTheRemoveAdsOfferStaysWhileUnset()
    {
        Load("Menu");
        var offer = Obj("BtnRemoveAds").GetComponent<Image>();
        // While removeAds is unset, the offer image stays full white.
        Assert.Equal(Color.white, offer.color);
        Do("click BtnShop");
        // Opening the shop hides the banner; closing it shows the banner and a full-screen ad.
        Assert.Contains("Hide banner ok", Log);
        Do("click ButtonShopClose");
        Assert.Contains("Show banner ok", Log);
        Assert.Contains("Show full ok", Log);
        Do("click BtnRemoveAds");
        Assert.Contains("Show google analytic ok", Log);
        PlayerPrefs.SetInt("removeAds", 1);
        Load("Menu");
        // With removeAds at 1, the offer's alpha reads 47 of 255 after conversion to Color32.
        Assert.Equal(47, ((Color32)Obj("BtnRemoveAds").GetComponent<Image>().color).a);
    }

    // ---- back key ----

    [Fact]
    public void BackKeyClosesTheNewestPageButNotWhileARoundStarts()
    {
        Load("Menu");
        // Escape closes the rate popup opened over the shop and leaves the shop open beneath it.
        Do("click BtnShop", "click BtnRate", "wait 0.5", "key escape", "wait 0.5");
        Assert.False(On("PopupRateUs"));
        Assert.True(On("ShopPage"));
        // In Waiting and Ready, escape leaves the shop open.
        foreach (var s in new[] { SKEnumDefineGame.StateGame.Waiting, SKEnumDefineGame.StateGame.Ready })
        {
            SKGameManager.stateGame = s;
            Do("key escape", "wait 0.5");
            Assert.True(On("ShopPage"), s.ToString());
        }
        // In Play the key works again and closes the shop back to HomePage.
        SKGameManager.stateGame = SKEnumDefineGame.StateGame.Play;
        Do("key escape", "wait 0.5");
        Assert.False(On("ShopPage"));
        Assert.True(On("HomePage"));
        // Back in the menu after a lost round; the gift popup closes by the key too.
        SKGameManager.stateGame = SKEnumDefineGame.StateGame.GameOver;
        Load("Menu");
        // Each escape closes only the newest popup: first the rate popup, then the gift page
        // opened after it.
        Do("click BtnRate", "wait 0.5", "key escape", "click BtnGift", "wait 0.5", "key escape", "wait 0.5");
        Assert.False(On("PopupRateUs") || On("GiftPage"));
        // The arcade start page returns to HomePage beneath it.
        Load("GamePlay");
        Do("wait 0.5", "key escape", "wait 0.5");
        Assert.False(On("StartArcadePage"));
        Assert.True(On("HomePage"));
    }
}
