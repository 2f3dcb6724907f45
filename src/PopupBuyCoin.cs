/// <summary>
/// Opened by the ship shop when coins run short; registers with the back button like PopupRateUs.
/// </summary>
public class PopupBuyCoin : PageBase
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
