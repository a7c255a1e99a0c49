using System.IO;
using UnityEngine;
using XLua;

namespace NorvaBex.GameClient.Context
{
    /// <summary>
    /// The game's Lua state: Lua files are required from the hot-update folder, main.lua is the entry script, and
    /// Call reaches the Lua functions GlobalCSharpCallLua forwards to.
    /// </summary>
    public class LuaClient
    {
        public LuaEnv Env;
        string luaPath;

        public void Init(Game game)
        {
            luaPath = game.Config.UpdatePath;
            Env = new LuaEnv();
            XLua.CSObjectWrap.NorvaBexGameClientFishFishMgrWrap.__Register(Env.L);
            Env.AddLoader(LoadLuaFile);
            try
            {
                Env.DoString("require 'main'", "main");
            }
            catch (System.Exception e)
            {
                // Without the entry script (no hot update yet) the game goes on; the Lua calls then log their absence.
                Debug.LogError("LuaClient: main.lua failed: " + e.Message);
            }
        }

        // require "a.b" reads <update>/a/b.lua.
        byte[] LoadLuaFile(ref string filepath)
        {
            string path = Path.Combine(luaPath, filepath.Replace('.', '/') + ".lua");
            if (!File.Exists(path))
            {
                return null;
            }
            filepath = path;
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Calls the global Lua function `name`; its results, or null when there is no Lua state or function.
        /// </summary>
        public object[] Call(string name, params object[] args)
        {
            LuaFunction func = Env == null ? null : Env.Global.Get<LuaFunction>(name);
            if (func == null)
            {
                Debug.LogError("LuaClient: no Lua function " + name);
                return null;
            }
            return func.Call(args);
        }
    }
}
