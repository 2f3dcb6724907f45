/// <summary>
/// Static kill counters for daily quests: A, E and all enemies.
/// </summary>
public static class DailyQuestStatistic
{
    public static int NumEnemiesKilledA, NumEnemiesKilledE, NumEnemiesKilledAll;
}
