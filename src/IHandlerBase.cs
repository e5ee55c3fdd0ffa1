/// <summary>
/// A handler that fills its objects from the game data.
/// </summary>
public interface IHandlerBase
{
    void DoDataExchange();
}
