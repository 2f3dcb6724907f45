/*
 * Builds the level map from the unlocked level and the current level stored in prefs. Buttons past
 * the unlocked level are locked, and the current level gets the effect marker and a pulse.
 * Clicking a level stores it as the map, flies phiThuyen to it, and then opens ShopSelectLevel.
 * Scrolling and further clicks stay blocked until that flight ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SelectLevelManager : MonoBehaviour
{
    public Button btnBack;
    public Button[] btnLevels;
    public RectTransform content;
    int maxLevel, level;
    public GameObject goEff, phiThuyen;
    public ParticleSystem effStop;
    public ShopSelectLevel panelShop;
    public Sprite[] spritesPhiThuyen;
    bool disableButton;

    void Awake()
    {
        // 0.5625 is 9/16, a fixed portrait aspect.
        Camera.main.aspect = 0.5625f;
        // If no progress is stored, or the stored map is past 30, both keys are reset to level 1.
        if (!PlayerPrefs.HasKey("max_map") || PlayerPrefs.GetInt("map") > 30)
        {
            PlayerPrefs.SetInt("max_map", 1);
            PlayerPrefs.SetInt("map", 1);
        }
        maxLevel = PlayerPrefs.GetInt("max_map");
        level = PlayerPrefs.GetInt("map");
        // The back button stays hidden at scale zero until MoveToMap grows it.
        btnBack.transform.localScale = Vector3.zero;
        btnBack.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Menu");
        });
        panelShop.gameObject.SetActive(false);
        disableButton = false;
        // The inspector array is replaced by the buttons found under content in hierarchy order,
        // so index i is level i+1.
        btnLevels = content.GetComponentsInChildren<Button>();
        for (int i = 0; i < btnLevels.Length; i++)
        {
            Button btn = btnLevels[i];
            // Levels above the highest unlocked one stay locked.
            btn.interactable = i + 1 <= maxLevel;
            if (i + 1 == level)
            {
                goEff.transform.SetParent(btn.transform);
                goEff.transform.localPosition = Vector3.zero;
                goEff.gameObject.SetActive(true);
                StartCoroutine(MoveToMap(btn));
                btn.transform.DOScale(1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo);
            }
            btn.onClick.AddListener(() =>
            {
                OnClickButton(btn);
            });
        }
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().Play();
        }
        phiThuyen.GetComponent<SpriteRenderer>().sprite = spritesPhiThuyen[PlayerPrefs.GetInt("idShip", 0)];
    }

    void OnClickButton(Button btn)
    {
        // One flight at a time: the shrink's OnComplete clears the flag when the shop opens.
        if (disableButton) return;
        disableButton = true;
        content.transform.parent.GetComponent<ScrollRect>().enabled = false;
        // The first eight characters of the button name are dropped and the rest is parsed as the
        // level number. For example, a name ending in 12 after an eight-character prefix stores
        // map 12.
        PlayerPrefs.SetInt("map", int.Parse(btn.name.Remove(0, 8)));
        btn.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("sound");
        btn.GetComponent<AudioSource>().Play();
        // The ship starts at the button's x but keeps its current y, so the move below is purely
        // vertical.
        phiThuyen.transform.position = new Vector3(btn.transform.position[0], phiThuyen.transform.position[1]);
        phiThuyen.transform.DOMoveY(btn.transform.position[1], 1).OnComplete(() =>
        {
            effStop.Play();
        });
        // The 1.2 s delay starts the shrink 0.2 s after the 1 s move ends. On completion the
        // scroll view is restored, the ship is parked at (0, -10) at full scale for the next
        // flight, and the shop opens.
        phiThuyen.transform.DOScale(0, 0.4f).SetDelay(1.2f).OnComplete(() =>
        {
            content.transform.parent.GetComponent<ScrollRect>().enabled = true;
            phiThuyen.transform.position = new Vector3(0, -10);
            phiThuyen.transform.localScale = Vector3.one;
            ShopSelectLevel.Instance.Show();
            disableButton = false;
        });
    }

    IEnumerator MoveToMap(Button btn)
    {
        // Waits until the ScrollRect is enabled before showing the back button.
        yield return new WaitUntil(() => content.transform.parent.GetComponent<ScrollRect>().enabled);
        btnBack.transform.DOScale(Vector3.one, 0.3f);
    }
}
