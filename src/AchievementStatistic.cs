/// <summary>
/// Static counters shared across scripts; SKBossBase.SetDie writes KillBoss when a boss dies.
/// </summary>
public static class AchievementStatistic
{
    public static int TimeEndless, NumEnemiesKilled, KillBoss;
}
