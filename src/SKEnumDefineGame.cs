global using StateGame = SKEnumDefineGame.StateGame;

public class SKEnumDefineGame
{
    // Play comes first: outside a round (the menus) the state is Play, so the back key works there.
    public enum StateGame { Play, Pause, Win, GameOver, Waiting, Ready }
}
