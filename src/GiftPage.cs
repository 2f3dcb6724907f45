/// <summary>
/// Uses PageBase behaviour unchanged.
/// </summary>
public class GiftPage : PageBase
{
}
