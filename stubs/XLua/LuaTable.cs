// Stand-in for xLua's LuaTable and LuaFunction: C# handles on Lua values held in the registry (KeraLua state).
// Gets and sets go through t[k] (metatables honoured) under pcall; conversions are ObjectTranslator's.
using System;
using System.Collections.Generic;
using KeraLua;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        internal readonly int luaReference;
        internal readonly LuaEnv luaEnv;
        bool disposed;

        internal LuaBase(int reference, LuaEnv env)
        {
            luaReference = reference;
            luaEnv = env;
        }

        ~LuaBase()
        {
            if (!disposed)
            {
                luaEnv.translator.pendingUnrefs.Enqueue(luaReference);
            }
        }

        public virtual void Dispose()
        {
            if (!disposed && luaEnv.state != null)
            {
                luaEnv.state.Unref(LuaRegistry.Index, luaReference);
            }
            disposed = true;
            GC.SuppressFinalize(this);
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

        public TValue Get<TKey, TValue>(TKey key)
        {
            TValue value;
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

        // #t without metamethods
        public int Length
        {
            get
            {
                KeraLua.Lua l = luaEnv.state;
                Push(l);
                int n = (int)l.RawLen(-1);
                l.Pop(1);
                return n;
            }
        }

        public IEnumerable<object> GetKeys()
        {
            List<object> keys = new List<object>();
            ForEach<object, object>((k, v) => keys.Add(k));
            return keys;
        }

        // Calls action for every pair whose key and value convert to TKey/TValue.
        public void ForEach<TKey, TValue>(Action<TKey, TValue> action)
        {
            KeraLua.Lua l = luaEnv.state;
            ObjectTranslator tr = luaEnv.translator;
            List<KeyValuePair<TKey, TValue>> pairs = new List<KeyValuePair<TKey, TValue>>();
            int top = l.GetTop();
            try
            {
                Push(l);
                l.PushNil();
                while (l.Next(top + 1))
                {
                    if (tr.Score(l, -2, typeof(TKey)) > 0 && tr.Score(l, -1, typeof(TValue)) > 0)
                    {
                        pairs.Add(new KeyValuePair<TKey, TValue>((TKey)tr.GetObject(l, -2, typeof(TKey)),
                            (TValue)tr.GetObject(l, -1, typeof(TValue))));
                    }
                    l.Pop(1);
                }
            }
            finally
            {
                l.SetTop(top);
            }
            foreach (KeyValuePair<TKey, TValue> p in pairs)
            {
                action(p.Key, p.Value);
            }
        }

        public override string ToString()
        {
            return "table :" + luaReference;
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(int reference, LuaEnv env) : base(reference, env)
        {
        }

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

        // A delegate of type T that calls this function.
        public T Cast<T>()
        {
            return (T)(object)luaEnv.translator.CreateDelegate(typeof(T), this);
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

        public override string ToString()
        {
            return "function :" + luaReference;
        }
    }
}
