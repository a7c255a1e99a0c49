/// <summary>
/// The game's context as global code reaches it (`Context.Game`); the Fish files reach the same type through the
/// namespace NorvaBex.GameClient.Context (`Context.Game.Loader`).
/// </summary>
public static class Context
{
    public static readonly NorvaBex.GameClient.Context.Game Game = new NorvaBex.GameClient.Context.Game();
}
