/// <summary>
/// One enemy of a map row "[Type,Health,dx,dy,Delay,Speed,Arrow]".
/// </summary>
public struct InfoEnemy
{
    public int Type, Health, dx, dy, Arrow;
    public float Delay, Speed;
}
