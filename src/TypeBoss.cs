/// <summary>
/// Names four boss kinds, Boss1 to Boss4, valued 0 to 3.
/// </summary>
public enum TypeBoss
{
    Boss1, Boss2, Boss3, Boss4
}
