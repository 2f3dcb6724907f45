using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every page of the page scene and the shared tab/button looks. Start opens the scene's
/// first page: StartArcadePage in "GamePlay", HomePage otherwise ("Menu").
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

    private PageBase _current;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (SceneManager.GetActiveScene().name == "GamePlay") ShowPage(StartArcadePage, false);
        else ShowPage(HomePage, false);
    }

    /// <summary>
    /// Shows page; with hideCurrent the page shown before it (if another one) is hidden.
    /// </summary>
    public static void ShowPage(PageBase page, bool hideCurrent)
    {
        var current = Instance._current;
        if (hideCurrent && current != null && current != page && current.gameObject.activeSelf) current.HidePage();
        page.ShowPage();
        Instance._current = page;
    }
}
