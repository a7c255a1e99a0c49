// Stand-in for xLua's LuaEnv: one Lua 5.4 state (KeraLua) with the CS table, typeof, print to Console.Out and custom
// loaders for `require`. A Lua error in DoString/Call/a Lua-made delegate throws LuaException with the Lua message.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace XLua
{
    /// <summary>
    /// LuaEnv here has no Dispose, unlike xLua's, which is IDisposable, and its DoString takes only
    /// a string chunk and a name, where xLua's also takes a byte chunk and an optional LuaTable
    /// env.
    /// </summary>
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaEnv
    {
        public delegate byte[] CustomLoader(ref string filepath);

        internal KeraLua.Lua state;
        internal ObjectTranslator translator;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        LuaDLL.lua_CSFunction searcher;

        public LuaTable Global { get; private set; }

        // The main state pointer: what a generated wrap's __Register(L) takes.
        public IntPtr L
        {
            get { return state.Handle; }
        }

        public LuaEnv()
        {
            state = new KeraLua.Lua(true);
            state.Encoding = Encoding.UTF8;
            translator = new ObjectTranslator(this, state);
            state.PushGlobalTable();
            Global = new LuaTable(translator.MakeRef(state), this);
        }

        public object[] DoString(string chunk, string chunkName = "chunk")
        {
            KeraLua.Lua l = state;
            int top = l.GetTop();
            try
            {
                if (l.LoadBuffer(Encoding.UTF8.GetBytes(chunk), chunkName) != LuaStatus.OK)
                {
                    throw new LuaException(translator.ErrorText(l));
                }
                translator.PCall(l, 0, -1);
                return translator.Results(l, top);
            }
            finally
            {
                l.SetTop(top);
            }
        }

        public void AddLoader(CustomLoader loader)
        {
            loaders.Add(loader);
            if (searcher != null)
            {
                return;
            }
            searcher = Search;
            int top = state.GetTop();
            state.RawGetInteger(LuaRegistry.Index, translator.addSearcherRef);
            translator.PushFunction(state, searcher);
            translator.PCall(state, 1, 0);
            state.SetTop(top);
        }

        // package.searchers entry: asks each loader for the module's bytes.
        int Search(IntPtr L)
        {
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            string name = LuaDLL.Lua.ToString(l, 1);
            foreach (CustomLoader loader in loaders)
            {
                string path = name;
                byte[] bytes = loader(ref path);
                if (bytes == null)
                {
                    continue;
                }
                if (l.LoadBuffer(bytes, "@" + path) != LuaStatus.OK)
                {
                    return LuaDLL.Lua.luaL_error(L, "module " + name + " from a custom loader does not compile: " + LuaDLL.Lua.ToString(l, -1));
                }
                LuaDLL.Lua.PushString(l, path);
                return 2;
            }
            LuaDLL.Lua.PushString(l, "\n\tno custom loader has " + name);
            return 1;
        }
    }
}
