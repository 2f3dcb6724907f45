/// <summary>
/// Opened by the ship shop when coins run short; uses PageBase behaviour unchanged.
/// </summary>
public class PopupBuyCoin : PageBase
{
}
