/// <summary>
/// Names fourteen chicken kinds: Chicken1 to Chicken12, SpaceChicken and ThanhChan.
/// </summary>
public enum TypeChicken
{
    Chicken1, Chicken2, Chicken3, Chicken4, Chicken5, Chicken6, Chicken7, Chicken8, Chicken9, Chicken10, Chicken11,
    Chicken12, SpaceChicken, ThanhChan
}
