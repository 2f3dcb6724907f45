/*
 * Runs the game-over panel. Show zeroes the counters and starts a repeating BGLoad that advances
 * the circle-fade background, and BGLoad starts ShowText once the fade is done. ShowText counts
 * the shown score up to SKGameManager's score and then pops the three buttons in turn. The buttons
 * reload a scene after a short pulse, or, while lives remain, hide the panel and reinitialise the
 * player. per, count and score carry state between these repeating calls, so Show must run first
 * to reset them.
 */
namespace ElsaLia.Script.SK
{
    using DG.Tweening;
    using ElsaLia.Script.GameManager;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    
    
    public class SKPanelGameOver : MonoBehaviour
    {
        public Button btnHome;
        
        public Button btnAgain;
        
        public Button btnContinue;
        
        public Text txtScore;
        
        public Text txtTime;
        
        public Text txtHighScore;
        
        public Transform trns;
        
        public _2dxFX_CircleFade exBg;
        
        private float per;
        
        private int count;
        
        private int score;
        
        private void Awake()
        {
            btnHome.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnHome.GetComponent<AudioSource>().Play();
                }
                // Two yoyo loops scale the button out and back over 0.2 s in total. The menu scene
                // loads only when that finishes, and GameLoad has already been cleared by then.
                this.btnHome.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene("Menu"); });
            });
            btnAgain.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnAgain.GetComponent<AudioSource>().Play();
                }
                this.btnAgain.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene(SceneManager.GetActiveScene().name); });
            });
            this.btnContinue.onClick.AddListener(delegate ()
            {
                if (GameSetting.IsSound)
                {
                    this.btnContinue.GetComponent<AudioSource>().Play();
                }
                // With no lives left, the click only plays its sound and the panel stays up.
                if (SKGameManager.Instance.Life > 0)
                {
                    Hiden();
                    this.btnHome.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SKPlayerController.Instance.OnInit(); });
                }
            });
        }
        
        private void BGLoad()
        {
            // At 0.15 per call every 0.1 s, per passes 1 on the seventh call (1.05), about 0.6 s
            // after Show. That call reveals trns and starts the score count.
            per += 0.15f;
            exBg._Offset = per;
            if (per >= 1)
            {
                CancelInvoke("BGLoad");
                trns.gameObject.SetActive(true);
                InvokeRepeating("ShowText", 0.0f, 0.01f);
            }
        }
        
        internal void Hiden()
        {
            this.gameObject.SetActive(false);
        }
        
        internal void Show()
        {
            SKPlayerController.Instance.btnRocket.gameObject.SetActive(false);
            // Puts time scale back to 1 so the scaled-time InvokeRepeating calls and tween
            // callbacks run.
            Time.timeScale = 1;
            count = score = 0;
            per = 0;
            // Copies whatever txtTime shows now into the score and best-score labels until
            // ShowText refills them.
            this.txtHighScore.text = this.txtScore.text = this.txtTime.text;
            InvokeRepeating("BGLoad", 0.0f, 0.1f);
            // Keeps the result block hidden until BGLoad finishes the background fade.
            trns.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            if (GameSetting.IsSound)
            {
                this.GetComponent<AudioSource>().Play();
            }
        }
        
        private void ShowText()
        {
            ++count;
            // Time and best score are filled on the third tick, or on the last one when a final
            // score of 14 or less ends the count sooner.
            if (count == 3 || SKGameManager.Instance.Score <= score + 7)
            {
                txtTime.text = SKGameManager.Instance.txtTime.text;
                txtHighScore.text = PlayerPrefs.GetInt("highScore" + PlayerPrefs.GetInt("map")) + string.Empty;
            }
            // Example: a final score of 20 shows 7, 14, then 20 after clamping on the third tick,
            // and that tick also fills the time and best score.
            score += 7;
            if (SKGameManager.Instance.Score < score)
            {
                score = SKGameManager.Instance.Score;
            }
            txtScore.text = score.ToString();
            if (SKGameManager.Instance.Score == score)
            {
                // Resetting count and score here lets a later Show count again from zero.
                count = 0;
                score = 0;
                txtScore.text = SKGameManager.Instance.Score.ToString();
                CancelInvoke("ShowText");
                // Chains the scale-ups so Home, Again and Continue appear one after another, 0.1 s
                // apart.
                btnHome.transform.DOScale(1, 0.1f).OnComplete(() => { btnAgain.transform.DOScale(1, 0.1f).OnComplete(() => { btnContinue.transform.DOScale(1, 0.1f); }); });
            }
        }
    }
}
