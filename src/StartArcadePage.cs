/*
 * Pre-game popup that grows out of a saved screen position when shown and shrinks back to it when
 * hidden. In play mode 0 it shows the level name and an exit button, and otherwise the high score
 * and a home button. For maps 1 to 3 in mode 0 it selects and allows only the matching bullet, and
 * the _isUpdate flag lets a later showing re-enable all three. Starting hands GameData.BulletType
 * to the player controller, closes the popup and starts the game page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartArcadePage : PageBase
{
    public GameObject ButtonHome;
    public GameObject ButtonExit;
    public RectTransform Popup;

    public List<BulletItem> Bullets;
    public BulletItem CurBullet;
    public Text TxtLevel;
    public Text TxtHighScore;
    public GameObject PopupLevel;
    public GameObject PopupScore;


    private Vector3 _savePosition;
    private bool _isUpdate;

    #region MonoBehaviour

    void Start()
    {
        // CurBullet starts as the saved bullet type, which indexes Bullets directly.
        CurBullet = Bullets[GameData.BulletType];
        Bullets[GameData.BulletType].SetSelect(false);
    }

    #endregion

    #region Methods

    public void SetPosition(Vector3 position)
    {
        this._savePosition = position;
        this.Popup.transform.position = position;
        // Setting the world position and then dropping z through the Vector2 cast keeps the popup
        // on its canvas plane, and it then starts at one fifth scale.
        this.Popup.transform.localPosition = (Vector2)this.Popup.transform.localPosition;
        this.Popup.transform.localScale = Vector3.one * 0.2f;
    }

    public override void ShowPage()
    {
        BackButtonController.AddBack(GetComponent<BackButtonEvent>());
        base.ShowPage();

        Popup.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        // Both tweens run together to the centre and full size, mirroring the shrink in HidePage.
        Popup.DOAnchorPos(Vector3.zero, 0.3f).SetEase(Ease.OutBack);


        // hien thi level
        if (GameData.PlayMode == 0)
        {
            if (!PopupLevel.activeInHierarchy)
            {
                PopupLevel.SetActive(true);
                PopupScore.SetActive(false);
            }
            TxtLevel.text = GameData.GetLevelName();

            ButtonHome.SetActive(false);
            ButtonExit.SetActive(true);
        }
        else
        {
            TxtHighScore.text = "HI-SCORE: " + GameData.EHighScore;

            PopupLevel.SetActive(false);
            PopupScore.SetActive(true);

            this.ButtonHome.SetActive(true);
            ButtonExit.SetActive(false);
        }

        // gioi hang tau
        if (GameData.CurrentMap == 1 && GameData.PlayMode == 0)
        {
            // Records that the buttons were restricted, so a later showing outside maps 1 to 3 of
            // mode 0 enables them all again.
            _isUpdate = true;
            // Forces the map's bullet; OnBulletClick plays the click sound and returns early if
            // this is already the saved type.
            this.OnBulletClick(Bullets[0]);
            Bullets[0].enabled = true;
            Bullets[0].GetComponent<Button>().interactable = true;
            Bullets[1].enabled = false;
            Bullets[1].GetComponent<Button>().interactable = false;
            Bullets[2].enabled = false;
            Bullets[2].GetComponent<Button>().interactable = false;
        }
        else if (GameData.CurrentMap == 2 && GameData.PlayMode == 0)
        {
            _isUpdate = true;
            this.OnBulletClick(Bullets[1]);
            Bullets[0].enabled = false;
            Bullets[0].GetComponent<Button>().interactable = false;
            Bullets[1].enabled = true;
            Bullets[1].GetComponent<Button>().interactable = true;
            Bullets[2].enabled = false;
            Bullets[2].GetComponent<Button>().interactable = false;
        }
        else if (GameData.CurrentMap == 3 && GameData.PlayMode == 0)
        {
            _isUpdate = true;
            this.OnBulletClick(Bullets[2]);
            Bullets[0].enabled = false;
            Bullets[0].GetComponent<Button>().interactable = false;
            Bullets[1].enabled = false;
            Bullets[1].GetComponent<Button>().interactable = false;
            Bullets[2].enabled = true;
            Bullets[2].GetComponent<Button>().interactable = true;
        }
        else if (_isUpdate)
        {
            _isUpdate = false;
            Bullets[0].enabled = true;
            Bullets[0].GetComponent<Button>().interactable = true;
            Bullets[1].enabled = true;
            Bullets[1].GetComponent<Button>().interactable = true;
            Bullets[2].enabled = true;
            Bullets[2].GetComponent<Button>().interactable = true;
        }
    }

    public override void HidePage()
    {
        BackButtonController.RemoveBack(GetComponent<BackButtonEvent>());
        base.HidePage();
        Popup.DOScale(Vector3.one / 5f, 0.3f);
        Popup.DOMove(_savePosition, 0.3f);
    }

    public void OnBulletClick(BulletItem bullet)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);

        // Compares with the saved GameData.BulletType rather than CurBullet, so clicking the saved
        // type again changes nothing.
        if (GameData.BulletType == bullet.BulletType)
        {
            return;
        }

        if (CurBullet != null)
        {
            CurBullet.SetDeselect();
        }

        CurBullet = bullet;
        CurBullet.SetSelect(true);
    }

    public void OnBoostClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1);
    }

    public override void Close()
    {
        // Close requests are ignored while IsRuning is set.
        if (IsRuning)
        {
            return;
        }

        // In mode 1 closing returns to the home page, and in mode 0 the popup just closes.
        if (GameData.PlayMode == 1)   // che do
        {
            PageManager.ShowPage(PageManager.Instance.HomePage, true);
        }

        base.Close();
    }

    public void OnButtonStartClick()
    {
        SKPlayerController.Id = GameData.BulletType;
        // Close runs before the game page is shown, so in mode 1 it also shows the home page
        // first.
        Close();

        PageManager.ShowPage(PageManager.Instance.GamePage, true);
        GameController.Instance.StartGame();
    }

    #endregion
}
