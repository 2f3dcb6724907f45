using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes, built in code as their scene files would be: objects, components, field values, the
/// references between them, tags, colliders and the inspector's button listeners. Art and sound are
/// blank placeholders. Prefabs live under an inactive "Prefabs" root, so only their clones run; like prefab
/// assets, they outlast the scene, so pooled objects kept across loads still find them.
/// </summary>
public static partial class Scenes
{
    public static void RegisterAll()
    {
        SceneManager.Register("Menu", Pages);
        SceneManager.Register("GamePlay", Pages);
        SceneManager.Register("SelectLevel", SelectLevel);
        SceneManager.Register("Shop", Shop);
        SceneManager.Register("Test", Test);
    }

    // ---- helpers ----

    public static GameObject Go(string name, Transform parent, params Type[] comps)
    {
        var g = new GameObject(name, comps);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(string name, Transform parent, params Type[] comps) where T : Component
    {
        var g = Go(name, parent, comps);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    public static T At<T>(this T c, float x, float y) where T : Component
    {
        c.transform.localPosition = new Vector3(x, y);
        return c;
    }

    public static T Off<T>(this T c) where T : Component
    {
        c.gameObject.SetActive(false);
        return c;
    }

    static readonly Type UI = typeof(RectTransform);

    public static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent, UI);
        t.text = text;
        return t;
    }

    // A button as the inspector makes it; click is its inspector listener, label its child Text.
    public static Button Btn(string name, Transform parent, UnityAction click = null, string label = null)
    {
        var b = Add<Button>(name, parent, UI, typeof(Image), typeof(AudioSource));
        if (label != null) Txt(name + "Label", b.transform, label);
        if (click != null) b.onClick.AddPersistentListener(click);
        return b;
    }

    public static SpriteRenderer Spr(string name, Transform parent, params Type[] comps)
    {
        var r = Add<SpriteRenderer>(name, parent, comps);
        r.sprite = new Sprite(name);
        return r;
    }

    public static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite(name + i)).ToArray();

    // Creates a child for each empty public Button / Text field, named as the field; blank clips too.
    public static void Fill(Component c, Transform parent)
    {
        foreach (var f in c.GetType().GetFields())
        {
            if (f.GetValue(c) is Object o && o != null) continue;
            if (f.FieldType == typeof(Button)) f.SetValue(c, Btn(f.Name, parent));
            else if (f.FieldType == typeof(Text)) f.SetValue(c, Txt(f.Name, parent));
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name));
        }
    }

    static void Set(object o, string field, object value) => o.GetType().GetField(field)?.SetValue(o, value);

    static Transform Basics()
    {
        var cam = Add<Camera>("Main Camera", null);
        cam.tag = "MainCamera";
        cam.orthographicSize = 6.4f;
        cam.aspect = 0.5625f;
        cam.transform.position = new Vector3(0, 0, -10);
        Go("EventSystem", null, typeof(EventSystem));
        return Go("Canvas", null, UI).transform;
    }

    static Transform PrefabRoot()
    {
        var g = Go("Prefabs", null);
        g.SetActive(false);
        Object.DontDestroyOnLoad(g);
        return g.transform;
    }

    // A button for each coin pack, bought through the scene's store.
    static void CoinPacks(Transform parent, UnityIap iap)
    {
        foreach (var pack in UnityIapKey.Coins) Btn("BtnCoin" + pack.Value, parent, () => iap.BuyConsumable(pack.Key));
    }

    public static SKPanelShop PanelShop(Transform parent, UnityIap iap)
    {
        var p = Add<SKPanelShop>("SKPanelShop", parent, UI, typeof(Image));
        Txt("TxtCoinShop", p.transform, "COIN SHOP");
        p.btnExit = Btn("btnExit", p.transform);
        CoinPacks(p.transform, iap);
        return p;
    }

    // ---- SelectLevel: the level map and the pre-level shop ----

    static void SelectLevel()
    {
        var ui = Basics();
        var panel = PanelShop(ui, Add<UnityIap>("UnityIap", null));
        // The shop wakes before the map, which hides it and later calls ShopSelectLevel.Instance.
        var shop = Add<ShopSelectLevel>("ShopSelectLevel", ui, UI);
        shop.bg1 = Add<Image>("bg1", shop.transform, UI).transform;
        shop.panelShop = panel;
        shop.trnSelect = Add<Image>("trnSelect", shop.transform, UI).transform;
        // The items whose stock a round spends (GameData.Boost1-3).
        int[] price = { SKGlobal.ValueBullet1, SKGlobal.ValueBullet2, SKGlobal.ValueBullet3 };
        shop.listItem = new ItemShopSelectLevel[price.Length];
        for (int i = 0; i < price.Length; i++)
        {
            var it = Add<ItemShopSelectLevel>("item" + (i + 1), shop.transform, UI, typeof(Image), typeof(Button), typeof(AudioSource), typeof(BoxCollider2D))
                .At(i % 2 * 3 - 1.5f, 1.5f - i / 2 * 2.5f);
            it.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
            it.idBullet = i + 1;
            it.Coin = price[i];
            Txt("txtCoin", it.transform);
            Txt("txtCount", it.transform);
            Add<Image>("imgEff", it.transform, UI);
            Add<Image>("imgBullet", it.transform, UI);
            shop.listItem[i] = it;
        }
        shop.panelInApp = Add<Image>("panelInApp", shop.transform, UI).gameObject;
        shop.btnYes = Btn("btnYes", shop.panelInApp.transform);
        shop.btnNo = Btn("btnNo", shop.panelInApp.transform);
        Fill(shop, shop.transform);
        shop.btnThem.At(1, -3);
        shop.btnGiam.At(-1, -3);
        shop.btnStart.At(0, -4.5f);

        var map = Add<SelectLevelManager>("SelectLevelManager", null, typeof(AudioSource));
        var scroll = Go("Scroll", ui, UI, typeof(ScrollRect));
        map.content = Add<RectTransform>("content", scroll.transform);
        for (int i = 0; i < 27; i++) Btn("btnLevel" + (i + 1), map.content).At(i % 3 * 2 - 2, i / 3 * 1.3f - 5);
        map.btnBack = Btn("btnBack", ui).At(-3, 5.8f);
        map.goEff = Spr("goEff", ui).Off().gameObject;
        map.phiThuyen = Spr("phiThuyen", null).At(0, -10).gameObject;
        map.effStop = Add<ParticleSystem>("effStop", map.phiThuyen.transform);
        map.panelShop = shop;
        map.spritesPhiThuyen = Sprites("ship", 3);
    }

    // ---- Shop: the bullet shop ----

    static void Shop()
    {
        var ui = Basics();
        var sm = Add<ShopManager>("ShopManager", ui, UI);
        sm.panelShop = PanelShop(ui, Add<UnityIap>("UnityIap", null));
        sm.panelInAp = Add<Image>("panelInAp", ui, UI).gameObject;
        sm.btnYes = Btn("btnYes", sm.panelInAp.transform);
        sm.btnNo = Btn("btnNo", sm.panelInAp.transform);
        sm.goShop = sm.gameObject;
        Fill(sm, sm.transform);
        sm.coinBullet0 = SKGlobal.ValueBullet0;
        sm.coinBullet1 = SKGlobal.ValueBullet1;
        sm.coinBullet2 = SKGlobal.ValueBullet2;
        sm.coinBullet3 = SKGlobal.ValueBullet3;
        sm.coinBullet5 = SKGlobal.ValueBullet5;
    }

    // ---- Test: a ship to drag ----

    static void Test()
    {
        Basics();
        var player = Spr("TestPlayer", null, typeof(CircleCollider2D)).At(0, -3).gameObject.AddComponent<TestPlayer>();
        player.bullet5 = Spr("Bullet5", PrefabRoot()).gameObject.AddComponent<SKBullet5>();
    }
}
