/// <summary>
/// Item kinds; SKChickenManager.GetItem spawns both Trung and Egg from the Trung pool.
/// </summary>
public enum TypeItem
{
    Trung, Egg, DuiGa, Gold, Silver, ThitGa1, ThitGa2, Hamberger, BonusBullet, Shit, BulletChicken9, BulletSpace
}
