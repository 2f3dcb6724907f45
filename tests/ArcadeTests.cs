/*
 * Plays an arcade round of map 4 through the scene's own controls, with a second wave check forced
 * early, and requires that every wave from 1 to countWave + 1 is seen before the win panel
 * appears.
 */
using Xunit;

public class ArcadeTests : World
{
    [Fact]
    public void ArcadeLevelPlaysItsWavesToTheWinPanel()
    {
        UnityEngine.PlayerPrefs.SetInt("map", 4);
        Load("GamePlay");
        Do("click Bullet2", "click ButtonStart", "wait 1.5", "down 0 -3");
        Assert.Equal(2, GameData.BulletType);
        Assert.True(WaitFor(() => State == SKEnumDefineGame.StateGame.Play, 5));
        Assert.Equal(2, SKPlayerController.Id);
        Assert.True(WaitFor(() => SKLoadMap.Instance.GetListEnemy().Count > 0, 10));
        // A second wave check (as a revive starts one) replaces the waiting one: no wave is skipped.
        SKLoadMap.Instance.CheckWave();
        var waves = new System.Collections.Generic.SortedSet<int>();
        Assert.True(Hunt(() => { waves.Add(SKLoadMap.currentWave); return State == SKEnumDefineGame.StateGame.Win; }, 120), State + Log);
        // With countWave at 3, for example, the set must be exactly {1, 2, 3, 4}, so a skipped
        // wave fails.
        Assert.Equal(System.Linq.Enumerable.Range(1, SKLoadMap.countWave + 1), waves);
        Assert.True(GameData.Score > 0);
        Assert.True(WaitFor(() => Obj("PanelWin") != null, 10));
    }
}
