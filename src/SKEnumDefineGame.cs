global using StateGame = SKEnumDefineGame.StateGame;

public class SKEnumDefineGame
{
    public enum StateGame { Waiting, Ready, Play, Pause, Win, GameOver }
}
