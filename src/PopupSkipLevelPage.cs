/// <summary>
/// The skip-level popup; PopupRateUs2's ShowPage/HidePage register it with the back key while shown.
/// </summary>
public class PopupSkipLevelPage : PopupRateUs2
{
}
