namespace NorvaBex.GameClient.Context
{
    /// <summary>
    /// The game's context: its configuration and Lua client; the asset loader is shared (static).
    /// </summary>
    public class Game
    {
        public static readonly Loader Loader = new Loader();

        public readonly Config Config = new Config();
        public readonly LuaClient LuaClient = new LuaClient();
    }
}
