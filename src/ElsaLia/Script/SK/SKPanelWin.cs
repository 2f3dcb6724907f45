/*
 * Runs the win panel. Show records the result: it adds the level's coins to GameData.TotalCoin and
 * saves a higher best score for the current map and for maxScore. It also raises max_map to unlock
 * the next map, or sets map back to 1 from 27 on, and marks the player dead and the game won. It
 * then scales trns in over a second, after which ShowText counts the coin label up to the coins
 * earned and reveals the buttons one by one. The buttons clear GameLoad and load the menu, the
 * same scene or level selection after a short pulse.
 */
namespace ElsaLia.Script.SK
{
    using DG.Tweening;
    using ElsaLia.Script.GameManager;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    
    
    public class SKPanelWin : MonoBehaviour
    {
        public Text txtScore;
        
        public Text txtHighScore;
        
        public Text txtCoin;
        
        public Text txtTime;
        
        public Button btnHome;
        
        public Button btnReplay;
        
        public Button btnNext;
        
        public Transform trns;
        
        public Transform trnsBg;
        
        private int count;
        
        private int bonus;
        
        private int coin;
        
        private int totalCoin;
        
        private int highScore;
        
        public ParticleSystem[] effs;

        private void Awake()
        {
            btnHome.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnHome.GetComponent<AudioSource>().Play();
                }
                this.btnHome.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene("Menu"); });
            });
            btnReplay.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnReplay.GetComponent<AudioSource>().Play();
                }
                this.btnReplay.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene(SceneManager.GetActiveScene().name); });
            });
            btnNext.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnNext.GetComponent<AudioSource>().Play();
                }
                // Advances the stored map before level selection loads.
                PlayerPrefs.SetInt("map", PlayerPrefs.GetInt("map") + 1);
                this.btnNext.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene("SelectLevel"); });
            });
        }
        
        internal void Hiden()
        {
            // Shrinks trns to zero so the next Show's scale-in tween starts from nothing.
            trns.localScale = Vector3.zero;
            this.gameObject.SetActive(false);
        }
        
        internal void Show()
        {
            var maxScore = PlayerPrefs.GetInt("maxScore", 0);
            SKGameManager.stateGame = StateGame.Win;
            SKPlayerController.Instance.btnRocket.gameObject.SetActive(false);
            Time.timeScale = 1;
            // Everything starts at scale zero. trns grows in over 1 s, trnsBg snaps to full size
            // when that ends, and each button grows only at the end of ShowText.
            trns.localScale = this.trnsBg.localScale = Vector3.zero;
            btnReplay.transform.localScale = btnNext.transform.localScale = btnHome.transform.localScale = Vector3.zero;
            this.txtHighScore.text = this.txtCoin.text = this.txtTime.text = string.Empty;
            // The best-score key is built from the current map number, so map 5 uses highScore5.
            // It is read here, before the map value is changed further down.
            this.highScore = PlayerPrefs.GetInt("highScore" + PlayerPrefs.GetInt("map"));
            this.txtScore.text = SKGameManager.Instance.Score + string.Empty;
            totalCoin = GameData.Coin;
            // The level's coins are added to the running total on each Show.
            GameData.TotalCoin += totalCoin;
            if (highScore < SKGameManager.Instance.Score + bonus)
            {
                highScore = SKGameManager.Instance.Score + bonus;
                PlayerPrefs.SetInt("highScore" + PlayerPrefs.GetInt("map"), highScore);
            }
            this.txtHighScore.text = highScore.ToString();
            trns.DOScale(1, 1f).OnComplete(() => { this.trnsBg.localScale = Vector3.one; this.InvokeRepeating("ShowText", 0.0f, 0.01f); });
            // Runs after the high score is saved, so that score belongs to the map just played
            // even when map is set back to 1.
            if (PlayerPrefs.GetInt("map") >= 27)
            {
                PlayerPrefs.SetInt("map", 1);
            }
            else
            {
                var maxMap = PlayerPrefs.GetInt("max_map");
                // max_map only grows here: winning map 4 with max_map at 4 or lower sets it to 5,
                // while a higher max_map is left alone.
                if (maxMap <= PlayerPrefs.GetInt("map"))
                {
                    PlayerPrefs.SetInt("max_map", PlayerPrefs.GetInt("map") + 1);
                }
            }
            
            this.gameObject.SetActive(true);
            if (GameSetting.IsSound)
            {
                this.GetComponent<AudioSource>().Play();
            }
            SKPlayerController.isDie = true;
            // Compared against the value read at the start of Show, so maxScore is raised only
            // when this map's best score exceeds it.
            if (highScore > maxScore)
            {
                PlayerPrefs.SetInt("maxScore", highScore);
            }
            for (var i = 0; i < effs.Length; i++)
            {
                // Each effect object is destroyed 5 s after the panel shows.
                Destroy(effs[i].gameObject, 5.0f);
            }
        }
        
        private void ShowText()
        {
            ++count;
            // Filled on the third tick, or on the last one when the count ends sooner.
            if (count == 3 || totalCoin <= coin + 6)
            {
                txtTime.text = SKGameManager.Instance.txtTime.text;
            }
            // Counts up by 6 per 0.01 s tick and clamps to the total. With 15 coins the label
            // shows 6, 12, then 15 on the third tick.
            coin += 6;
            if (totalCoin < coin)
            {
                coin = totalCoin;
            }
            // When the count starts at zero with zero coins, the first tick clamps to 0, fills the
            // time, stops and reveals the buttons.
            if (coin == totalCoin)
            {
                CancelInvoke("ShowText");
                btnHome.transform.DOScale(1, 0.1f).OnComplete(() => { btnReplay.transform.DOScale(1, 0.1f).OnComplete(() => { btnNext.transform.DOScale(1, 0.1f); }); });
            }
            txtCoin.text = coin.ToString();
        }
    }
}
