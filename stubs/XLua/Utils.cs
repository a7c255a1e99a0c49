// Stand-in for xLua's Utils registration calls that generated wraps make in __Register(L):
//   BeginObjectRegister pushes the type's method, getter and setter tables (METHOD_IDX/GETTER_IDX/SETTER_IDX);
//   RegisterFunc puts a wrap function into one of them; EndObjectRegister pops them. Objects of that type pushed to Lua
//   look up these tables first (getter(obj), setter(obj, v), obj:method(...)), then reflection.
//   BeginClassRegister pushes the type's class table (CS.<full name>, CLS_IDX) and its static getter/setter tables, and
//   makes `creator` the constructor (called as creator(classTable, args...)); EndClassRegister pops them.
using System;
using KeraLua;

namespace XLua
{
    public static class Utils
    {
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;
        public const int CLS_IDX = -3;

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            ObjectTranslator.TypeTables tt = translator.ObjectTables(l, type);
            l.RawGetInteger(LuaRegistry.Index, tt.methods);
            l.RawGetInteger(LuaRegistry.Index, tt.getters);
            l.RawGetInteger(LuaRegistry.Index, tt.setters);
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaDLL.lua_CSFunction csIndexer,
            LuaDLL.lua_CSFunction csNewIndexer, Type base_type, LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
        {
            KeraLua.Lua.FromIntPtr(L).Pop(3);
        }

        public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            ObjectTranslator.TypeTables tt = translator.ClassTables(l, type);
            l.RawGetInteger(LuaRegistry.Index, tt.cls);
            if (creator != null)
            {
                l.GetMetaTable(-1);
                l.PushString("__call");
                translator.PushFunction(l, creator);
                l.RawSet(-3);
                l.Pop(1);
            }
            l.RawGetInteger(LuaRegistry.Index, tt.sgetters);
            l.RawGetInteger(LuaRegistry.Index, tt.ssetters);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            KeraLua.Lua.FromIntPtr(L).Pop(3);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction func)
        {
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            idx = l.AbsIndex(idx);
            LuaDLL.Lua.PushString(l, name);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(l, func);
            l.RawSet(idx);
        }
    }
}
