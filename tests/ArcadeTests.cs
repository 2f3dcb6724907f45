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
        Assert.True(Hunt(() => State == SKEnumDefineGame.StateGame.Win, 120), State + Log);
        Assert.True(GameData.Score > 0);
        Assert.True(WaitFor(() => Obj("PanelWin") != null, 10));
    }
}
