/// <summary>
/// The skip-level popup; it closes by the back key while shown.
/// </summary>
public class PopupSkipLevelPage : PageBase
{
    public override void ShowPage()
    {
        BackButtonController.AddBack(GetComponent<BackButtonEvent>());
        base.ShowPage();
    }

    public override void HidePage()
    {
        BackButtonController.RemoveBack(GetComponent<BackButtonEvent>());
        base.HidePage();
    }
}
