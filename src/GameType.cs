/// <summary>
/// Kind of build, set in Configuration.gameType: Standalone or Hybrid.
/// </summary>
public enum GameType
{
    Standalone,
    Hybrid
}
