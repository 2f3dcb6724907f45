/// <summary>
/// Uses PageBase behaviour unchanged.
/// </summary>
public class PopupSkipLevelPage : PageBase
{
}
