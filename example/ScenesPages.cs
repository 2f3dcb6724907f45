/*
 * Builds the page scene that both "Menu" and "GamePlay" load. Pages creates the camera, canvas and
 * prefab root first. Next come the sound, store and back-button services, so their Awake runs
 * before anything uses them, and then the gameplay objects from ScenesGame.cs. Last it makes the
 * PageManager and every page. Pages come from Page, so each starts inactive and closes on back.
 * Buttons get inspector-style listeners pointing at page methods. The game manager and ship
 * returned by Game receive the GamePage HUD's texts and buttons.
 */
using System.Collections.Generic;
using System.Linq;
using ElsaLia.Script.SK;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The page scene ("Menu" opens on HomePage, "GamePlay" on StartArcadePage): the pages here, the game in ScenesGame.cs.
public static partial class Scenes
{
    // A page: PageBase with its CanvasGroup, PageAnimation and back event (wired to Close); starts hidden.
    public static T Page<T>(string name, Transform parent) where T : PageBase
    {
        // Page types share one component set. The CanvasGroup is also stored on the page's own
        // field.
        var p = Add<T>(name, parent, UI, typeof(CanvasGroup), typeof(PageAnimation), typeof(BackButtonEvent));
        p.CanvasGroup = p.GetComponent<CanvasGroup>();
        var back = p.GetComponent<BackButtonEvent>();
        // A fresh event whose only listener is Close, so a back press closes this page.
        back.BackEvent = new UnityEvent();
        back.BackEvent.AddPersistentListener(p.Close);
        // Inactive until shown, so the scene opens with no page visible.
        p.gameObject.SetActive(false);
        return p;
    }

    // A page with a title and a close button.
    static T Popup<T>(string name, Transform parent, string title) where T : PageBase
    {
        // Names derive from the page name. PopupBuyCoin gets the text TxtPopupBuyCoin and the
        // close button BtnPopupBuyCoinClose, which are the names a click command uses.
        var p = Page<T>(name, parent);
        Txt("Txt" + name, p.transform, title);
        Btn("Btn" + name + "Close", p.transform, p.Close);
        return p;
    }

    static void Pages()
    {
        var ui = Basics();
        var pre = PrefabRoot();
        // Services first: their Awake sets the Instances that the rest uses.
        var sound = Add<SoundController>("SoundController", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        // With a null parent, the Buttons and Texts that Fill creates for empty fields become root
        // objects. Empty clip fields get blank clips.
        Fill(sound, null);
        sound.BulletSounds = new List<AudioClip> { new AudioClip("Bullet0"), new AudioClip("Bullet1"), new AudioClip("Bullet2") };
        // The three AudioSources added above make up the play pool.
        sound.Pools = sound.GetComponents<AudioSource>().ToList();
        sound.Spawns = new List<AudioSource>();
        var iap = Add<UnityIap>("UnityIap", null);
        Add<BackButtonController>("BackButtonController", null).List = new List<BackButtonEvent>();
        // Built before the pages, because GamePage wiring below needs the game manager and ship it
        // returns.
        var game = Game(pre);

        var pm = Add<PageManager>("PageManager", ui, UI);
        pm.ImgTabOn = new Sprite("tabOn");
        pm.ImgTabOff = new Sprite("tabOff");
        pm.ButtonOn = new Sprite("buttonOn");
        pm.ButtonOff = new Sprite("buttonOff");
        pm.ColorTabOn = pm.ColorButtonOn = Color.white;
        // Chained assignment gives tabs and buttons the same white when on and the same grey when
        // off.
        pm.ColorTabOff = pm.CollorButtonOff = new Color(0.5f, 0.5f, 0.5f);

        var home = pm.HomePage = Page<HomePage>("HomePage", ui);
        Btn("BtnArcade", home.transform, home.OnArcadeClick);
        Btn("BtnEndless", home.transform, home.OnEndlessClick);
        // The lambdas read pm.ShopPage and pm.GiftPage at click time, so these buttons work even
        // though both pages are assigned further down.
        Btn("BtnShop", home.transform, () => pm.ShopPage.ShowPage());
        Btn("BtnGift", home.transform, () => pm.GiftPage.ShowPage());
        // Buys the first non-consumable key.
        var noAds = Btn("BtnRemoveAds", home.transform, () => iap.BuyNonConsumable(UnityIapKey.NonConsumableItems[0].Key));
        // CheckRemoveAds gets the button's own Image.
        noAds.gameObject.AddComponent<CheckRemoveAds>().ImgItem = noAds.GetComponent<Image>();

        // Ship shop: ship tab and bullet tab.
        var shop = pm.ShopPage = Page<ShopPage>("ShopPage", ui);
        var sg = shop.SpaceshipGroup = Add<SpaceshipGroup>("SpaceshipGroup", shop.transform, UI);
        // Fill runs first and creates children only for Button and Text fields still empty. Fields
        // assigned afterwards are set explicitly.
        Fill(sg, sg.transform);
        sg.ImgSpaceshipIcon = Add<SkeletonGraphic>("ShipIcon", sg.transform, UI);
        // "Equip" is a child label text. The three buttons are stored as GameObjects.
        sg.ButtonSelect = Btn("ButtonSelect", sg.transform, sg.ButtonSelectClick, "Equip").gameObject;
        sg.ButtonBuyByCoin = Btn("ButtonBuyByCoin", sg.transform, sg.ButtonCoinBuyClick).gameObject;
        sg.ButtonBuyByDolar = Btn("ButtonBuyByDolar", sg.transform, sg.ButtonDolarBuyClick).gameObject;
        Btn("ButtonNext", sg.transform, sg.ButtonNextClick);
        Btn("ButtonPrevious", sg.transform, sg.ButtonPreviousClick);
        sg.Particle = Add<ParticleSystem>("ShipParticle", sg.transform);
        shop.BulletGroup = Add<BulletGroup>("BulletGroup", shop.transform, UI);
        // Tab buttons without a listener. Only their labels are set here.
        shop.ButtonSpaceship = Btn("ButtonSpaceship", shop.transform, null, "SPACESHIP");
        shop.ButtonBullet = Btn("ButtonBullet", shop.transform, null, "BULLET");
        shop.ShipImg = Spr("ShipImg", shop.transform).gameObject;
        shop.Duoi = Spr("ShipImgDuoi", shop.transform).gameObject;
        Btn("ButtonRestore", shop.transform, shop.OnButtonRestoreClick);
        Btn("ButtonShopClose", shop.transform, shop.Close);

        // The round's page: HUD, READY intro, continue popup and the pause / game-over / win panels.
        var gp = pm.GamePage = Page<GamePage>("GamePage", ui);
        gp.TxtLevel = Txt("TxtLevel", gp.transform);
        // The same Text serves both of the game manager's wave fields.
        game.gm.txtTime = Txt("txtTime", gp.transform, "00:00");
        game.gm.txtWave = game.gm.TxtWave = Txt("TxtWave", gp.transform);
        // One button is shared by the game manager and the ship. Both the pause and rocket buttons
        // are wired this way, and the rocket button starts hidden.
        game.gm.btnPause = game.player.btnPause = Btn("btnPause", gp.transform).At(3, 5.8f);
        game.gm.btnRocket = game.player.btnRocket = Btn("btnRocket", gp.transform).Off();
        // The popup and each panel start inactive.
        var pop = gp.Popup = Add<GamePopup>("Popup", gp.transform, UI).Off();
        pop.PanelPause = Add<SKPanelPause>("PanelPause", pop.transform, UI).Off();
        Fill(pop.PanelPause, pop.PanelPause.transform);
        var over = pop.PanelGameOver = Add<SKPanelGameOver>("PanelGameOver", pop.transform, UI, typeof(AudioSource)).Off();
        over.exBg = over.gameObject.AddComponent<_2dxFX_CircleFade>();
        over.trns = Go("GameOverButtons", over.transform, UI).transform;
        // Fill puts the panel's generated buttons under its button holder, not the panel root.
        Fill(over, over.trns);
        var win = pop.PanelWin = Add<SKPanelWin>("PanelWin", pop.transform, UI, typeof(AudioSource)).Off();
        win.trnsBg = Add<Image>("WinBg", win.transform, UI).transform;
        win.trns = Go("WinButtons", win.transform, UI).transform;
        Fill(win, win.trns);
        win.effs = new[] { Add<ParticleSystem>("WinEff0", win.transform), Add<ParticleSystem>("WinEff1", win.transform) };
        pop.ObjScreenshot = Add<Image>("ObjScreenshot", pop.transform, UI).Off().gameObject;
        // Built with Page, so it starts hidden and the back key closes it.
        var cont = gp.PopupContinue = Page<PopupContinue>("PopupContinue", gp.transform);
        Txt("TxtContinue", cont.transform, "CONTINUE?");
        cont.ButtonContinue = Btn("ButtonContinue", cont.transform);
        cont.ButtonClose = Btn("ButtonGiveUp", cont.transform);
        var ready = gp.ReadyAniamation = Add<ReadyAniamation>("ReadyAniamation", gp.transform, UI).Off();
        ready.Group = Add<RectTransform>("Group", ready.transform, UI);
        ready.Text1 = Txt("TxtReady1", ready.Group, "READY");
        ready.Text2 = Txt("TxtReady2", ready.Group, "READY");
        // The casts hold because Txt adds a RectTransform to every text.
        ready.Text1Trans = (RectTransform)ready.Text1.transform;
        ready.Text2Trans = (RectTransform)ready.Text2.transform;
        ready.ImgTrans = (RectTransform)Add<Image>("ImgGo", ready.Group, UI).transform;

        // Bullet choice before a round.
        var sa = pm.StartArcadePage = Page<StartArcadePage>("StartArcadePage", ui);
        sa.Popup = Add<RectTransform>("StartPopup", sa.transform, UI);
        sa.PopupLevel = Go("PopupLevel", sa.Popup, UI);
        sa.TxtLevel = Txt("TxtMapLevel", sa.PopupLevel.transform);
        sa.PopupScore = Go("PopupScore", sa.Popup, UI);
        sa.TxtHighScore = Txt("TxtHighScore", sa.PopupScore.transform);
        // Both buttons only close the page.
        sa.ButtonHome = Btn("ButtonHome", sa.Popup, sa.Close).gameObject;
        sa.ButtonExit = Btn("ButtonExit", sa.Popup, sa.Close).gameObject;
        sa.Bullets = new List<BulletItem>();
        // Three bullet choices with BulletType 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            var b = Add<BulletItem>("Bullet" + i, sa.Popup, UI, typeof(Image), typeof(Button));
            b.BulletType = i;
            b.ImgSelect = Add<Image>("ImgSelect" + i, b.transform, UI).Off().gameObject;
            // b is declared inside the loop, so each lambda captures its own item and a click
            // passes the matching BulletItem.
            b.GetComponent<Button>().onClick.AddPersistentListener(() => sa.OnBulletClick(b));
            sa.Bullets.Add(b);
        }
        Btn("ButtonStart", sa.Popup, sa.OnButtonStartClick);
        Btn("ButtonBoost", sa.Popup, sa.OnBoostClick);

        var tut = pm.TutorialScript = Page<TutorialScript>("TutorialScript", ui);
        tut.Str1 = new List<string> { "MOVE", "FIRE", "ROCKET" };
        // Index-aligned with Str1: each title has the text at the same position.
        tut.Str2 = new List<string> { "Drag to fly the ship", "The ship fires by itself", "25 drumsticks make a rocket" };
        tut.TxtTitle = Txt("TxtTitle", tut.transform);
        tut.TxtContent = Txt("TxtContent", tut.transform);
        tut.ButtonSkip = Btn("ButtonSkip", tut.transform);

        pm.ArcadeMapPage = Page<ArcadeMapPage>("ArcadeMapPage", ui);
        var buy = pm.PopupBuyCoin = Popup<PopupBuyCoin>("PopupBuyCoin", ui, "BUY COINS");
        // The same coin pack buttons as the shop panels, bought through this scene's store.
        CoinPacks(buy.transform, iap);
        pm.GiftPage = Popup<GiftPage>("GiftPage", ui, "GIFT");
        pm.PopupSkipLevelPage = Popup<PopupSkipLevelPage>("PopupSkipLevelPage", ui, "SKIP LEVEL?");
        var rate = Popup<PopupRateUs>("PopupRateUs", ui, "RATE US");
        var rate2 = Popup<PopupRateUs2>("PopupRateUs2", ui, "RATE US");
        var thanks = Popup<PopupThankForChoosing>("PopupThankForChoosing", ui, "THANK YOU");
        // The three rating and thanks popups are reached only through these home-page buttons.
        Btn("BtnRate", home.transform, rate.ShowPage);
        Btn("BtnRate2", home.transform, rate2.ShowPage);
        Btn("BtnThanks", home.transform, thanks.ShowPage);

        // One LoadingManager is shared by the page manager and the game manager.
        var loading = pm.LoadingManager = game.gm.loadingManager = Add<LoadingManager>("LoadingManager", ui, UI, typeof(Image));
        Txt("TxtLoading", loading.transform, "LOADING...");
        // Hidden only after its text child exists, so it shows complete when enabled.
        loading.Off();
        var top = Go("TopCoin", ui, UI);
        var coins = top.AddComponent<BuyCoint>();
        // A separate coin shop panel, hidden, stored on BuyCoint as PnShop.
        var coinShop = PanelShop(ui, iap).Off();
        coins.PnShop = coinShop.gameObject;
        Btn("BtnAddCoin", top.transform, coins.ShowShop);
        pm.TopCoin = top;
        // The coin bar starts hidden.
        top.SetActive(false);

        var target = Add<TargetText>("TargetText", ui, UI, typeof(Image));
        target.Img = target.GetComponent<Image>();
        target.ImgTrans = (RectTransform)target.transform;
        // Six "reached" sprites and two "cheer" sprites for the target text.
        target.Reacheds = Sprites("reached", 6).ToList();
        target.OtherText = Sprites("cheer", 2).ToList();
    }
}
