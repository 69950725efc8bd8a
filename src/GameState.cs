/// <summary>
/// The game's phase; GameStatus also republishes it on MessageBroker.Default.
/// </summary>
public enum GameState
{
    Pause, InLevel, InLevelPause, EndWin, EndLose, Restart, PreLoading, PostLoading
}
