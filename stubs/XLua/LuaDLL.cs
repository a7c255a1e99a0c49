// Stand-in for xLua's native API layer (XLua.LuaDLL.Lua, LuaTypes, lua_CSFunction and the attributes the game's code
// carries), handed on to KeraLua (Lua 5.4). Only the functions the generated wrap calls.
// luaL_error does not long-jump (that would cross managed frames): it pushes an error mark and the message and returns 2;
// every C# function given to Lua is wrapped in a small Lua function that sees the mark and raises the Lua error there.
using System;
using System.Text;
using KeraLua;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TBOOLEAN = 1,
        LUA_TNUMBER = 3,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    // Marks delegates/interfaces that C# uses to call Lua; here any delegate type can be made from a Lua function.
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    public class LuaDLL
    {
        public delegate int lua_CSFunction(IntPtr L);

        public static class Lua
        {
            // the light userdata that marks "this C function raised an error" (see the file header)
            internal static readonly IntPtr ErrorMark = new IntPtr(0x7e4c7541);

            internal static KeraLua.Lua State(IntPtr L)
            {
                return KeraLua.Lua.FromIntPtr(L);
            }

            public static int lua_gettop(IntPtr L)
            {
                return State(L).GetTop();
            }

            public static int luaL_error(IntPtr L, string message)
            {
                KeraLua.Lua l = State(L);
                l.CheckStack(2);
                l.PushLightUserData(ErrorMark);
                PushString(l, message);
                return 2;
            }

            public static LuaTypes lua_type(IntPtr L, int idx)
            {
                return (LuaTypes)(int)State(L).Type(idx);
            }

            public static int xlua_tointeger(IntPtr L, int idx)
            {
                return (int)lua_toint64(L, idx);
            }

            public static long lua_toint64(IntPtr L, int idx)
            {
                KeraLua.Lua l = State(L);
                return l.IsInteger(idx) ? l.ToInteger(idx) : (long)l.ToNumber(idx);
            }

            public static bool lua_isint64(IntPtr L, int idx)
            {
                return State(L).IsInteger(idx);
            }

            public static double lua_tonumber(IntPtr L, int idx)
            {
                return State(L).ToNumber(idx);
            }

            public static bool lua_toboolean(IntPtr L, int idx)
            {
                return State(L).ToBoolean(idx);
            }

            public static byte[] lua_tobytes(IntPtr L, int idx)
            {
                KeraLua.Lua l = State(L);
                return l.Type(idx) == LuaType.String ? l.ToBuffer(idx, false) : null;
            }

            public static string lua_tostring(IntPtr L, int idx)
            {
                return ToString(State(L), idx);
            }

            public static void lua_pushstring(IntPtr L, string s)
            {
                PushString(State(L), s);
            }

            public static void xlua_pushinteger(IntPtr L, int n)
            {
                State(L).PushInteger(n);
            }

            public static void lua_pushboolean(IntPtr L, bool b)
            {
                State(L).PushBoolean(b);
            }

            // Strings cross as UTF-8 whatever KeraLua's Encoding is set to.
            internal static void PushString(KeraLua.Lua l, string s)
            {
                if (s == null)
                {
                    l.PushNil();
                }
                else
                {
                    l.PushBuffer(Encoding.UTF8.GetBytes(s));
                }
            }

            internal static string ToString(KeraLua.Lua l, int idx)
            {
                byte[] b = l.ToBuffer(idx, false);
                return b == null ? null : Encoding.UTF8.GetString(b);
            }
        }
    }
}
