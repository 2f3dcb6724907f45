/*
 * Handles the pause panel. Show loads the saved sound and music flags, tints their buttons and
 * sets Time.timeScale to 0. Hiden restores time scale 1 and puts SKGameManager back in the Play
 * state. Each navigation button sets time scale to 1 before it loads a scene or starts a tween, so
 * the game is not left frozen. The sound and music toggles flip the local flag, store it in
 * PlayerPrefs as 1 or 0 and tint the button to match.
 */
namespace ElsaLia.Script.SK
{
    using DG.Tweening;
    using ElsaLia.Script.GameManager;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    
    
    public class SKPanelPause : MonoBehaviour
    {
        public Button btnMenu;
        
        public Button btnAgain;
        
        public Button btnPlay;
        
        public Button btnSound;
        
        public Button btnMusic;
        
        private bool sound;
        
        private bool music;
        
        private void Awake()
        {
            btnMenu.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnMenu.GetComponent<AudioSource>().Play();
                }
                // Restored before loading so the menu scene does not start with time stopped.
                Time.timeScale = 1;
                SceneManager.LoadScene("Menu");
            });
            btnAgain.onClick.AddListener(delegate ()
            {
                GameLoad.Instance.RemoveAll();
                if (GameSetting.IsSound)
                {
                    this.btnAgain.GetComponent<AudioSource>().Play();
                }
                Time.timeScale = 1;
                this.btnAgain.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { SceneManager.LoadScene(SceneManager.GetActiveScene().name); });
                Hiden();
            });
            this.btnPlay.onClick.AddListener(delegate ()
            {
                if (GameSetting.IsSound)
                {
                    this.btnPlay.GetComponent<AudioSource>().Play();
                }
                // The pulse tween starts after time scale is back to 1, and the panel hides when
                // the tween completes.
                Time.timeScale = 1;
                btnPlay.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { Hiden(); });
            });
            btnSound.onClick.AddListener(delegate ()
            {
                sound = !sound;
                // bool.GetHashCode returns 1 for true and 0 for false, so the pref holds 1 or 0
                // and the same value is used as the button's alpha.
                PlayerPrefs.SetInt("sound", sound.GetHashCode());
                btnSound.GetComponent<Image>().color = new Color(1, 1, 1, sound.GetHashCode());
                // The click sound plays only when sound has just been turned on.
                if (sound)
                {
                    this.btnSound.GetComponent<AudioSource>().Play();
                }
            });
            btnMusic.onClick.AddListener(delegate ()
            {
                if (GameSetting.IsSound)
                {
                    this.btnMusic.GetComponent<AudioSource>().Play();
                }
                music = !music;
                PlayerPrefs.SetInt("music", music.GetHashCode());
                btnMusic.GetComponent<Image>().color = new Color(1, 1, 1, music.GetHashCode());
                // Music on sets the manager's AudioSource volume to 0.5, and music off sets it to
                // 0.
                SKGameManager.Instance.GetComponent<AudioSource>().volume = music.GetHashCode() * 0.5f;
            });
        }
        
        internal void Show()
        {
            // A missing key reads as 0, so both toggles start off until first saved.
            this.sound = PlayerPrefs.GetInt("sound") == 1;
            this.music = PlayerPrefs.GetInt("music") == 1;
            this.btnSound.GetComponent<Image>().color = new Color(1, 1, 1, sound.GetHashCode());
            this.btnMusic.GetComponent<Image>().color = new Color(1, 1, 1, music.GetHashCode());
            // Freezes scaled time, which stops gameplay and scaled-time invokes while the panel is
            // open.
            Time.timeScale = 0;
            this.gameObject.SetActive(true);
        }
        
        internal void Hiden()
        {
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            SKGameManager.stateGame = StateGame.Play;
        }
    }
}
