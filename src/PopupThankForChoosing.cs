/// <summary>
/// A page with only PageBase's fade and tab behaviour.
/// </summary>
public class PopupThankForChoosing : PageBase {
}
