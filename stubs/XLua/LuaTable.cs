// Stand-in for xLua's LuaTable and LuaFunction: C# handles on Lua values held in the registry (KeraLua state).
// Gets and sets go through t[k] (metatables honoured) under pcall; conversions are ObjectTranslator's.
using System;
using KeraLua;

namespace XLua
{
    public abstract class LuaBase
    {
        internal readonly int luaReference;
        internal readonly LuaEnv luaEnv;

        internal LuaBase(int reference, LuaEnv env)
        {
            luaReference = reference;
            luaEnv = env;
        }

        /// <summary>
        /// Frees the registry reference only through this finalizer's queue, which MakeRef drains
        /// later; xLua's LuaBase is also IDisposable and frees it on Dispose, which this stub does
        /// not have.
        /// </summary>
        ~LuaBase()
        {
            luaEnv.translator.pendingUnrefs.Enqueue(luaReference);
        }

        internal void Push(KeraLua.Lua l)
        {
            l.RawGetInteger(LuaRegistry.Index, luaReference);
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(int reference, LuaEnv env) : base(reference, env)
        {
        }

        public T Get<T>(string key)
        {
            T value;
            Get(key, out value);
            return value;
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            KeraLua.Lua l = luaEnv.state;
            ObjectTranslator tr = luaEnv.translator;
            int top = l.GetTop();
            try
            {
                l.RawGetInteger(LuaRegistry.Index, tr.getRef);
                Push(l);
                tr.PushAny(l, key);
                tr.PCall(l, 2, 1);
                value = (TValue)tr.GetObject(l, -1, typeof(TValue));
            }
            finally
            {
                l.SetTop(top);
            }
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            KeraLua.Lua l = luaEnv.state;
            ObjectTranslator tr = luaEnv.translator;
            int top = l.GetTop();
            try
            {
                l.RawGetInteger(LuaRegistry.Index, tr.setRef);
                Push(l);
                tr.PushAny(l, key);
                tr.PushAny(l, value);
                tr.PCall(l, 3, 0);
            }
            finally
            {
                l.SetTop(top);
            }
        }


    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(int reference, LuaEnv env) : base(reference, env)
        {
        }

        /// <summary>
        /// This is only the untyped call, so results come back as object. xLua's LuaFunction also
        /// has a Call that takes return types, plus generic Func, Action and Cast helpers, which
        /// this stub lacks.
        /// </summary>
        public object[] Call(params object[] args)
        {
            KeraLua.Lua l = luaEnv.state;
            ObjectTranslator tr = luaEnv.translator;
            int top = l.GetTop();
            try
            {
                Push(l);
                int n = args == null ? 0 : args.Length;
                l.CheckStack(n + 2);
                for (int i = 0; i < n; i++)
                {
                    tr.PushAny(l, args[i]);
                }
                tr.PCall(l, n, -1);
                return tr.Results(l, top);
            }
            finally
            {
                l.SetTop(top);
            }
        }

        // Body of every delegate made from a Lua function: one result converted to the delegate's return type.
        internal object InvokeForDelegate(object[] args, Type returnType)
        {
            KeraLua.Lua l = luaEnv.state;
            ObjectTranslator tr = luaEnv.translator;
            int top = l.GetTop();
            try
            {
                Push(l);
                l.CheckStack(args.Length + 2);
                foreach (object a in args)
                {
                    tr.PushAny(l, a);
                }
                bool isVoid = returnType == typeof(void);
                tr.PCall(l, args.Length, isVoid ? 0 : 1);
                return isVoid ? null : tr.GetObject(l, -1, returnType);
            }
            finally
            {
                l.SetTop(top);
            }
        }
    }
}
