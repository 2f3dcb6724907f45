using UnityEngine;

/// <summary>
/// Starts a round (StartArcadePage's Start button) and holds the ship and the ships' effect colours.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public GameObject Player;
    public Color[] CatEffectColors;

    void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        SKGameManager.Instance.StartGame();
        SKPlayerController.Instance.InitPlayer();
        // Shows the loading screen and leaves the state Waiting: the next press on the field
        // (SKPlayerController.Update) begins the waves.
        SKLoadMap.Instance.StartGame();
        // The timer waits for the loading screen that SKLoadMap.StartGame has just shown.
        SKGameManager.Instance.RunGame();
    }
}
