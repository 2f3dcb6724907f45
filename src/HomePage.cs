using UnityEngine.SceneManagement;

/// <summary>
/// The menu page; its two play buttons choose the round: arcade levels or the endless mode.
/// </summary>
public class HomePage : PageBase
{
    public void OnArcadeClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1f);
        GameData.PlayMode = 0;
        SceneManager.LoadScene("SelectLevel");
    }

    public void OnEndlessClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1f);
        GameData.PlayMode = 1;
        SceneManager.LoadScene("GamePlay");
    }
}
