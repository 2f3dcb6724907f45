using System;
using UnityEngine.UI;

/// <summary>
/// Offered after a death while time is frozen: continue revives, close gives up. Each answer hides
/// the popup (unscaled fade) and runs once.
/// </summary>
public class PopupContinue : PageBase
{
    public Button ButtonContinue;
    public Button ButtonClose;

    private Action _revive, _giveUp;

    public override void Awake()
    {
        ButtonContinue.onClick.AddListener(() => Answer(_revive));
        ButtonClose.onClick.AddListener(() => Answer(_giveUp));
        base.Awake();
    }

    public void Show(Action revive, Action giveUp)
    {
        _revive = revive;
        _giveUp = giveUp;
        ShowPage();
    }

    private void Answer(Action action)
    {
        if (_revive == null) return;
        _revive = _giveUp = null;
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonClick, 1f);
        HidePage();
        if (action != null) action();
    }
}
