/// <summary>
/// A popup that adds its back-button handler before showing and removes it before hiding.
/// </summary>
public class PopupRateUs2 : PageBase {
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
