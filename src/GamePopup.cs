using ElsaLia.Script.SK;
using UnityEngine;

/// <summary>
/// Parent of the pause, game-over and win panels: active while one of them shows, and it hides
/// itself once they are all closed.
/// </summary>
public class GamePopup : MonoBehaviour
{
    public SKPanelPause PanelPause;
    public SKPanelGameOver PanelGameOver;
    public SKPanelWin PanelWin;
    public GameObject ObjScreenshot;

    void Update()
    {
        if (!PanelPause.gameObject.activeSelf && !PanelGameOver.gameObject.activeSelf && !PanelWin.gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    public void ShowPause()
    {
        gameObject.SetActive(true);
        PanelPause.Show();
    }

    public void ShowGameover()
    {
        gameObject.SetActive(true);
        PanelGameOver.Show();
    }

    public void ShowVictory()
    {
        gameObject.SetActive(true);
        PanelWin.Show();
    }
}
