using UnityEngine.UI;

/// <summary>
/// The in-round page: level text, the READY intro, the continue popup and the end/pause panels.
/// </summary>
public class GamePage : PageBase
{
    public static GamePage Instance;

    public GamePopup Popup;
    public PopupContinue PopupContinue;
    public ReadyAniamation ReadyAniamation;
    public Text TxtLevel;

    public override void Awake()
    {
        Instance = this;
        base.Awake();
    }

    public void ResetScore()
    {
        GameData.Score = 0;
    }
}
