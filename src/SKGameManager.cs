/*
 * Holds one round's state and shared counters, and turns state changes into popups. StartGame
 * resets the round and wires the buttons. RunGame starts the clock once the loading screen hides.
 * ChangeState opens the pause, win or game-over popup. Pickups feed SetDuiGa, which pays out
 * rockets, and ClickButtonRocket spends them. DisableItemEnemy clears spawned items and the bullet
 * pools when a round is won.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SKGameManager : MonoBehaviour
{

    public GameObject goBg;
    public Material[] materialBg;

    public Button btnPause;
    public Button btnRocket;

    /// <summary>
    /// Static, so every script reads the current state without a reference to this object.
    /// </summary>
    public static StateGame stateGame;
    public LoadingManager loadingManager;

    public Text txtWave, txtTime, TxtWave;

    internal static SKGameManager Instance;
    /// <summary>
    /// totalTime is the round length in seconds, 60 per wave; time counts the seconds played.
    /// </summary>
    internal static int time, totalTime;

    /// <summary>
    /// DuiGa builds toward MaxDuiGa; each time it reaches the limit, one rocket is paid out.
    /// </summary>
    internal int Life, DuiGa, MaxDuiGa;
    /// <summary>
    /// Only a view onto GameData.Score, so writing Score and writing GameData.Score change the same
    /// value.
    /// </summary>
    internal int Score { get { return GameData.Score; } set { GameData.Score = value; } }

    public Spine.Unity.SkeletonDataAsset[] SpineAnim;

    void Awake()
    {
        Instance = this;
        MaxDuiGa = 25;
        // Outside a round the state is Play; StartGame sets Waiting for the round.
        stateGame = StateGame.Play;
    }

    public void StartGame()
    {
        Score = 0;
        Life = 1;
        GameData.Coin = 0;
        GameData.Score = 0;
        SetLife(0);

        stateGame = StateGame.Waiting;

        Time.timeScale = GameData.DefaultTime;
        // Adds listeners on every call; they are not removed here.
        btnPause.onClick.AddListener(ShowPanelPause);
        btnRocket.onClick.AddListener(ClickButtonRocket);
    }

    public void RunGame()
    {
        StartCoroutine(IniTime());
    }

    IEnumerator IniTime()
    {
        // Waits for the loading screen to hide so the clock doesn't count during loading.
        yield return new WaitUntil(() => !loadingManager.gameObject.activeSelf);
        totalTime = SKLoadMap.countWave * 60;
        time = 0;
        // Ticks every second, but RunTime counts only while Play, so paused or waiting seconds
        // are not added.
        InvokeRepeating("RunTime", 0, 1);
    }

    void RunTime()
    {
        if (stateGame != StateGame.Play) return;

        time++;
        // Formats the clock as mm:ss; for example, time 125 shows "02:05".
        txtTime.text = (time / 60).ToString().PadLeft(2, '0') + ":" + (time % 60).ToString().PadLeft(2, '0');
    }

    IEnumerator TimeShowSafe(Image img)
    {
        yield return new WaitUntil(() => !loadingManager.gameObject.activeSelf);
        var w = new WaitForSeconds(0.3f);
        // Ten steps of 0.3 s, shown on even steps, give five blinks in 3 s; the image ends hidden.
        for (int i = 0; i < 10; i++)
        {
            img.enabled = i % 2 == 0;
            yield return w;
        }
        img.enabled = false;
    }

    public void StopAll()
    {
        StopAllCoroutines();
    }

    internal void ChangeState(StateGame state)
    {
        // The previous state is kept so that Win and GameOver can't replace each other.
        var last = stateGame;
        stateGame = state;
        switch (state)
        {
            case StateGame.Pause:
                GamePage.Instance.Popup.ShowPause();
                break;
            case StateGame.Win:
                // A win that arrives after game over is dropped, and the state is put back to
                // GameOver.
                if (last == StateGame.GameOver) { stateGame = last; return; }
                Time.timeScale = 1;
                PageManager.Instance.ArcadeMapPage.OpenLevel(GameData.CurrentMap);
                StartCoroutine(ShowWin());
                break;
            case StateGame.GameOver:
                // Likewise, a game over after a win is ignored, so coins are banked only on a real
                // loss.
                if (last == StateGame.Win) { stateGame = last; return; }
                GameData.TotalCoin += GameData.Coin;
                GamePage.Instance.Popup.ShowGameover();
                break;
            default:
                break;
        }
    }

    IEnumerator ShowWin()
    {
        DisableItemEnemy();
        // Waits 4 s, then stops the player's movement, levels it and flies it to the origin over 2
        // s before the victory popup opens.
        yield return new WaitForSeconds(4);
        SKPlayerController.Instance.IsMove2 = false;
        SKPlayerController.Instance.transform.eulerAngles = Vector3.zero;
        SKPlayerController.Instance.transform.DOMove(Vector3.zero, 2).OnComplete(() =>
        {
            GamePage.Instance.Popup.ShowVictory();
        });
    }

    internal void DisableItemEnemy()
    {
        // The components are gathered in a first pass and disabled in a second, so disabling,
        // which runs recycle callbacks, doesn't happen while SpawnedObjects is being walked.
        List<SKItem> list = new List<SKItem>();
        for (int i = 0; i < Trung.SpawnedObjects.Count; i++)
        {
            list.Add(Trung.SpawnedObjects[i].GetComponent<SKItem>());
        }
        foreach (var item in list)
        {
            item.Disable();
        }
        BulletSpace.RecycleAll();
        BulletChicken9.RecycleAll();
        Shit.RecycleAll();
        bulletBoss2.RecycleAll();
        bulletBoss3.RecycleAll();
        bulletBoss4.RecycleAll();
        bulletBoss5.RecycleAll();
        bulletBoss6.RecycleAll();
        RemoveDanBoss();
    }

    public static void RemoveDanBoss()
    {
        // Boss bullets are cleared only on a boss wave, and only when the pool exists; every child
        // of the pool is switched off.
        if (SKLoadMap.Instance.isWaveBoss() && UbhObjectPool.Instance != null)
        {
            for (int i = 0; i < UbhObjectPool.Instance.transform.childCount; i++)
            {
                var item = UbhObjectPool.Instance.transform.GetChild(i).gameObject;
                item.SetActive(false);
            }
        }
    }

    public void SetScore(int value = 0)
    {
        GameData.Score += value;
    }

    internal void SetDuiGa(int value)
    {
        DuiGa += value;
        // Pays at most one rocket per call and carries the rest over; for example, 20 + 7 = 27
        // gives one rocket and leaves 2.
        if (DuiGa >= MaxDuiGa)
        {
            SetRocket(1);
            DuiGa -= MaxDuiGa;
        }
    }

    internal void SetRocket(int value = 0)
    {
        GameData.Rocket += value;
        // Clamps the count at zero and makes the rocket button non-interactive.
        if (GameData.Rocket <= 0)
        {
            GameData.Rocket = 0;
            btnRocket.interactable = false;
        }
    }

    internal void SetLife(int value = 0)
    {
        Life += value;
    }

    internal void SetInfoWave(string value, int wave)
    {
        TxtWave.text = ("Wave " + wave + "/" + SKLoadMap.countWave).ToUpper();
        // The text pops from scale 3 to 1 in 0.5 s, waits 3 s, then shrinks to 0 in 0.3 s;
        // SetUpdate(true) runs both tweens on unscaled time.
        TxtWave.transform.localScale = Vector3.one * 3;
        TxtWave.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        TxtWave.transform.DOScale(Vector3.zero, 0.3f).SetUpdate(true).SetDelay(3);
    }

    void ShowPanelPause()
    {
        if (GameSetting.IsSound)
        {
            btnPause.GetComponent<AudioSource>().Play();
        }
        // Sets the state directly, which gives the same result as ChangeState(StateGame.Pause).
        stateGame = StateGame.Pause;
        GamePage.Instance.Popup.ShowPause();
    }

    public void ClickButtonRocket()
    {
        SetRocket(-1);
        SKRocket rocket= SKPlayerController.Instance.InstanceRocket();
        rocket.transform.position = GameController.Instance.Player.transform.position;
        rocket.Init();
        // Stops any earlier shake and resets the scale, so a new shake starts from normal size.
        goBg.transform.DOKill();
        goBg.transform.localScale = Vector3.one;
        goBg.transform.DOShakeScale(2, 0.1f, 10, 0).SetDelay(0.3f);
    }
}
