using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every page of the page scene and the shared tab/button looks. Start opens HomePage, and
/// in "GamePlay" StartArcadePage over it.
/// </summary>
public class PageManager : MonoBehaviour
{
    public static PageManager Instance;

    public HomePage HomePage;
    public ShopPage ShopPage;
    public GamePage GamePage;
    public StartArcadePage StartArcadePage;
    public ArcadeMapPage ArcadeMapPage;
    public TutorialScript TutorialScript;
    public PopupBuyCoin PopupBuyCoin;
    public GiftPage GiftPage;
    public PopupSkipLevelPage PopupSkipLevelPage;
    public LoadingManager LoadingManager;
    public GameObject TopCoin;

    public Sprite ImgTabOn, ImgTabOff, ButtonOn, ButtonOff;
    public Color ColorTabOn, ColorTabOff, ColorButtonOn, CollorButtonOff;

    private readonly List<PageBase> _shown = new List<PageBase>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ShowPage(HomePage, false);
        // The start page is a popup over HomePage, which its Exit and back key return to.
        if (SceneManager.GetActiveScene().name == "GamePlay") ShowPage(StartArcadePage, false);
    }

    /// <summary>
    /// Shows page; with hideCurrent the pages shown before it (a page and the popups over it) are hidden.
    /// </summary>
    public static void ShowPage(PageBase page, bool hideCurrent)
    {
        var shown = Instance._shown;
        if (hideCurrent)
        {
            foreach (var p in shown) if (p != page && p.gameObject.activeSelf) p.HidePage();
            shown.Clear();
        }
        page.ShowPage();
        shown.Add(page);
    }
}
