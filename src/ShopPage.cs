/*
 * Shop page with two tabs, one showing the ship group and one the bullet group. Each tab click
 * plays the click sound, activates its own group, hides the other, and swaps the button sprites
 * and label colors using the on and off values held by PageManager. Showing the page registers its
 * back-button handler, shows the coin bar and ship image, and hides the banner. Hiding unregisters
 * that handler and hides the ship image, and closing shows the banner and a full-screen ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPage : PageBase
{
    public SpaceshipGroup SpaceshipGroup;
    public BulletGroup BulletGroup;

    public Button ButtonSpaceship;
    public Button ButtonBullet;

    public GameObject ShipImg;
    public GameObject Duoi;

    #region MonoBehaviour

    private void Start()
    {
        ButtonSpaceship.onClick.AddListener(ButtonSpaceshipClick);
        ButtonBullet.onClick.AddListener(ButtonBulletClick);
        // tat bat cac man
        if (!SpaceshipGroup.gameObject.activeInHierarchy)
        {
            SpaceshipGroup.gameObject.SetActive(true);
        }
        if (BulletGroup.gameObject.activeInHierarchy)
        {
            BulletGroup.gameObject.SetActive(false);
        }

        // Opens on the ship tab so the tab sprites and colors match the active group from the
        // start, which also plays the click sound once at startup.
        this.ButtonSpaceshipClick();
    }
    #endregion

    #region Methods

    private void ButtonBulletClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);

        SpaceshipGroup.gameObject.SetActive(false);
        BulletGroup.gameObject.SetActive(true);

        ButtonSpaceship.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOff;
        ButtonBullet.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOn;

        // The tab label is taken from the button's first child, so each tab's Text must sit at
        // child index 0.
        ButtonSpaceship.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOff;
        ButtonBullet.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOn;
    }

    private void ButtonSpaceshipClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);

        SpaceshipGroup.gameObject.SetActive(true);
        BulletGroup.gameObject.SetActive(false);

        ButtonSpaceship.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOn;
        ButtonBullet.GetComponent<Image>().sprite = PageManager.Instance.ImgTabOff;
        ButtonSpaceship.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOn;
        ButtonBullet.transform.GetChild(0).GetComponent<Text>().color = PageManager.Instance.ColorTabOff;
    }
    public void OnButtonRestoreClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);
        GameData.OnButtonRestoreClick();
    }
    public override void ShowPage()
    {
        PageManager.Instance.TopCoin.SetActive(true);
        ShipImg.SetActive(true);
        BackButtonController.AddBack(GetComponent<BackButtonEvent>());
        base.ShowPage();
        API.HideBanner();
    }
    public override void Close()
    {
        // The coin bar is hidden only while the game page popup is active, and otherwise it is
        // left as it is.
        if (PageManager.Instance.GamePage.Popup.gameObject.activeInHierarchy)
        {
            PageManager.Instance.TopCoin.SetActive(false);
        }
        base.Close();
        API.ShowBanner();
        API.ShowFullWithX1();
    }
    public override void HidePage()
    {
        BackButtonController.RemoveBack(GetComponent<BackButtonEvent>());
        ShipImg.SetActive(false);
        base.HidePage();
    }

    #endregion
}
