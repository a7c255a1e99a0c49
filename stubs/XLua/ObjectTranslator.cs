// Stand-in for xLua's ObjectTranslator (and ObjectTranslatorPool): C# <-> Lua values on a KeraLua state, C# objects as
// userdata reached by reflection, the CS table, and delegates made from Lua functions.
//
// How values map (C# -> Lua): null -> nil; bool -> boolean; every integer type, char and enums -> integer;
// float/double/decimal -> number; string and byte[] -> string (UTF-8); LuaTable/LuaFunction -> the Lua value they hold;
// a delegate made from a Lua function -> that function; IntPtr -> light userdata; anything else (including structs such as
// UnityEngine.Vector3, which are boxed copies) -> userdata whose metatable reaches its public methods, fields and
// properties (`obj:Method(...)`, `obj.field`, `obj.field = v`, `list[i]` for IList). Reference objects keep one userdata
// while Lua holds it, so `==` is identity.
// (Lua -> C#, to a target type): nil -> null/default; boolean -> bool; number -> any numeric type or enum (to `object`:
// long for a Lua integer, double for a float); string -> string or byte[]; table -> LuaTable, or a struct filled from the
// table's fields by name (so {x=1,y=2,z=3} gives a Vector3); function -> LuaFunction or any delegate type; our userdata
// -> the object if it is of the target type.
// Overloads (reflection path): methods/constructors with the right argument count (optional parameters may be left out)
// whose parameters all accept the arguments; the best exact-type score wins. Generic methods and ref/out parameters are
// not reachable. A C# exception inside becomes a Lua error ("C# error: ...") that pcall can catch.
// Wrapped types (Utils.Begin/EndObjectRegister, Begin/EndClassRegister): the wrap's functions are looked up first; any
// other member still goes through reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using KeraLua;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();

        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        internal void Add(IntPtr mainState, ObjectTranslator translator)
        {
            translators[mainState] = translator;
        }

        // L may be the main state or one of its coroutines.
        public ObjectTranslator Find(IntPtr L)
        {
            ObjectTranslator t;
            if (translators.TryGetValue(L, out t))
            {
                return t;
            }
            translators.TryGetValue(KeraLua.Lua.FromIntPtr(L).MainThread.Handle, out t);
            return t;
        }
    }

    public class ObjectTranslator
    {
        // The Lua side: the guard that turns the error mark into a Lua error, metatable builders, CS, typeof, print.
        const string Bootstrap = @"
local MARK, write, sindex, snewindex, newobj, oindex, onewindex, gc, tostr, ocall, nsindex = ...
local rawequal, rawset, error, select, setmetatable, tostring = rawequal, rawset, error, select, setmetatable, tostring
local function check(...)
    if rawequal((...), MARK) then error((select(2, ...)), 2) end
    return ...
end
local function guard(f)
    return function(...) return check(f(...)) end
end
write, sindex, snewindex, newobj, oindex, onewindex, tostr, ocall, nsindex =
    guard(write), guard(sindex), guard(snewindex), guard(newobj), guard(oindex), guard(onewindex), guard(tostr), guard(ocall), guard(nsindex)
local types = setmetatable({}, {__mode = 'k'})
local function objmeta(mt, methods, getters, setters)
    mt.__index = function(o, k)
        local m = methods[k]
        if m ~= nil then return m end
        local g = getters[k]
        if g ~= nil then return g(o) end
        local v, cache = oindex(o, k)
        if cache then methods[k] = v end
        return v
    end
    mt.__newindex = function(o, k, v)
        local s = setters[k]
        if s ~= nil then s(o, v) else onewindex(o, k, v) end
    end
    mt.__gc, mt.__tostring, mt.__call, mt.__csobj = gc, tostr, ocall, true
end
local function clsmeta(cls, getters, setters, T)
    types[cls] = T
    setmetatable(cls, {
        __index = function(t, k)
            local g = getters[k]
            if g ~= nil then return g() end
            local v, cache = sindex(T, k)
            if cache then rawset(t, k, v) end
            return v
        end,
        __newindex = function(t, k, v)
            local s = setters[k]
            if s ~= nil then s(v) else snewindex(T, k, v) end
        end,
        __call = function(t, ...) return newobj(T, ...) end,
    })
end
local nsmeta = {__index = nsindex}
CS = setmetatable({['.'] = ''}, nsmeta)
function typeof(cls) return types[cls] end
function print(...)
    local t = {}
    for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
    write(table.concat(t, '\t'))
end
local function addsearcher(s) table.insert(package.searchers, 2, s) end
return guard, objmeta, clsmeta, nsmeta, function(t, k) return t[k] end, function(t, k, v) t[k] = v end, debug.traceback, addsearcher
";

        internal class TypeTables
        {
            public int meta, methods, getters, setters, cls, sgetters, ssetters;
        }

        class Member
        {
            public MethodBase[] methods;
            public FieldInfo field;
            public PropertyInfo property;
            public Type nested;
            public EventInfo ev;
        }

        // shared native entry points (static so they outlive any state; each finds its translator from L)
        static readonly KeraLua.LuaFunction writeFn = Adapt(Write);
        static readonly KeraLua.LuaFunction sindexFn = Adapt(StaticIndex);
        static readonly KeraLua.LuaFunction snewindexFn = Adapt(StaticNewIndex);
        static readonly KeraLua.LuaFunction newobjFn = Adapt(NewObject);
        static readonly KeraLua.LuaFunction oindexFn = Adapt(ObjectIndex);
        static readonly KeraLua.LuaFunction onewindexFn = Adapt(ObjectNewIndex);
        static readonly KeraLua.LuaFunction gcFn = Adapt(Collect);
        static readonly KeraLua.LuaFunction tostrFn = Adapt(ObjectToString);
        static readonly KeraLua.LuaFunction ocallFn = Adapt(ObjectCall);
        static readonly KeraLua.LuaFunction nsindexFn = Adapt(NamespaceIndex);
        static readonly Dictionary<Type, Func<LuaFunction, Delegate>> delegateFactories = new Dictionary<Type, Func<LuaFunction, Delegate>>();
        static readonly ConditionalWeakTable<Delegate, LuaFunction> luaDelegates = new ConditionalWeakTable<Delegate, LuaFunction>();

        readonly LuaEnv env;
        readonly List<object> objects = new List<object>();
        readonly Stack<int> freeIds = new Stack<int>();
        readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Type, TypeTables> typeTables = new Dictionary<Type, TypeTables>();
        readonly Dictionary<(Type, string, bool), Member> members = new Dictionary<(Type, string, bool), Member>();
        readonly List<KeraLua.LuaFunction> keepAlive = new List<KeraLua.LuaFunction>();
        HashSet<string> namespaces;
        int namespacesFrom;
        internal readonly ConcurrentQueue<int> pendingUnrefs = new ConcurrentQueue<int>();
        readonly int cacheRef, guardRef, objmetaRef, clsmetaRef, nsmetaRef, tracebackRef;
        internal readonly int getRef, setRef, addSearcherRef;

        internal ObjectTranslator(LuaEnv env, KeraLua.Lua l)
        {
            this.env = env;
            ObjectTranslatorPool.Instance.Add(l.Handle, this);
            l.NewTable();
            l.NewTable();
            l.PushString("v");
            l.SetField(-2, "__mode");
            l.SetMetaTable(-2);
            cacheRef = l.Ref(LuaRegistry.Index);
            if (l.LoadString(Bootstrap, "xlua") != LuaStatus.OK)
            {
                throw new LuaException(ErrorText(l));
            }
            l.PushLightUserData(LuaDLL.Lua.ErrorMark);
            foreach (KeraLua.LuaFunction f in new[] { writeFn, sindexFn, snewindexFn, newobjFn, oindexFn, onewindexFn, gcFn, tostrFn, ocallFn, nsindexFn })
            {
                l.PushCFunction(f);
            }
            if (l.PCall(11, 8, 0) != LuaStatus.OK)
            {
                throw new LuaException(ErrorText(l));
            }
            addSearcherRef = l.Ref(LuaRegistry.Index);
            tracebackRef = l.Ref(LuaRegistry.Index);
            setRef = l.Ref(LuaRegistry.Index);
            getRef = l.Ref(LuaRegistry.Index);
            nsmetaRef = l.Ref(LuaRegistry.Index);
            clsmetaRef = l.Ref(LuaRegistry.Index);
            objmetaRef = l.Ref(LuaRegistry.Index);
            guardRef = l.Ref(LuaRegistry.Index);
        }

        // ---- the API the generated wraps use ----

        public void Push(IntPtr L, object o)
        {
            PushAny(KeraLua.Lua.FromIntPtr(L), o);
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            return GetObject(KeraLua.Lua.FromIntPtr(L), index, type);
        }

        public object FastGetCSObj(IntPtr L, int index)
        {
            return ToCSObject(KeraLua.Lua.FromIntPtr(L), index);
        }

        public void Get<T>(IntPtr L, int index, out T v)
        {
            v = (T)GetObject(KeraLua.Lua.FromIntPtr(L), index, typeof(T));
        }

        public bool Assignable<T>(IntPtr L, int index)
        {
            return Score(KeraLua.Lua.FromIntPtr(L), index, typeof(T)) > 0;
        }

        // ---- C# -> Lua ----

        internal void PushAny(KeraLua.Lua l, object o)
        {
            LuaFunction made;
            if (o == null)
            {
                l.PushNil();
            }
            else if (o is string s)
            {
                LuaDLL.Lua.PushString(l, s);
            }
            else if (o is bool b)
            {
                l.PushBoolean(b);
            }
            else if (o is Enum || o is char || IsIntegral(o.GetType()))
            {
                l.PushInteger(o is ulong u ? unchecked((long)u) : Convert.ToInt64(o));
            }
            else if (o is float || o is double || o is decimal)
            {
                l.PushNumber(Convert.ToDouble(o));
            }
            else if (o is byte[] bytes)
            {
                l.PushBuffer(bytes);
            }
            else if (o is LuaBase lb)
            {
                lb.Push(l);
            }
            else if (o is Delegate d && luaDelegates.TryGetValue(d, out made))
            {
                made.Push(l);
            }
            else if (o is IntPtr p)
            {
                l.PushLightUserData(p);
            }
            else
            {
                PushObject(l, o);
            }
        }

        void PushObject(KeraLua.Lua l, object o)
        {
            bool cached = !o.GetType().IsValueType;
            int id;
            if (cached && objectIds.TryGetValue(o, out id))
            {
                l.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (l.RawGetInteger(-1, id) == LuaType.UserData)
                {
                    l.Remove(-2);
                    return;
                }
                l.Pop(2);
            }
            if (freeIds.Count > 0)
            {
                id = freeIds.Pop();
                objects[id] = o;
            }
            else
            {
                id = objects.Count;
                objects.Add(o);
            }
            Marshal.WriteInt32(l.NewUserData(4), id);
            PushMetatable(l, o.GetType());
            l.SetMetaTable(-2);
            if (cached)
            {
                objectIds[o] = id;
                l.RawGetInteger(LuaRegistry.Index, cacheRef);
                l.PushCopy(-2);
                l.RawSetInteger(-2, id);
                l.Pop(1);
            }
        }

        TypeTables Tables(Type t)
        {
            TypeTables tt;
            if (!typeTables.TryGetValue(t, out tt))
            {
                tt = new TypeTables();
                typeTables[t] = tt;
            }
            return tt;
        }

        // The per-type method/getter/setter tables behind the object metatable (created on first use).
        internal TypeTables ObjectTables(KeraLua.Lua l, Type t)
        {
            TypeTables tt = Tables(t);
            if (tt.meta == 0)
            {
                l.NewTable();
                tt.methods = l.Ref(LuaRegistry.Index);
                l.NewTable();
                tt.getters = l.Ref(LuaRegistry.Index);
                l.NewTable();
                tt.setters = l.Ref(LuaRegistry.Index);
                l.NewTable();
                tt.meta = MakeRef(l, -1);
                l.RawGetInteger(LuaRegistry.Index, objmetaRef);
                l.Insert(-2);
                l.RawGetInteger(LuaRegistry.Index, tt.methods);
                l.RawGetInteger(LuaRegistry.Index, tt.getters);
                l.RawGetInteger(LuaRegistry.Index, tt.setters);
                // The metatable gets only __index, __newindex, __gc, __tostring and __call, so C#
                // operator overloads such as op_Addition give no Lua + or < in this stub; xLua
                // maps them to metamethods.
                l.Call(4, 0);
            }
            return tt;
        }

        void PushMetatable(KeraLua.Lua l, Type t)
        {
            l.RawGetInteger(LuaRegistry.Index, ObjectTables(l, t).meta);
        }

        // The class table CS.<full name> (static members, constructor call).
        internal TypeTables ClassTables(KeraLua.Lua l, Type t)
        {
            TypeTables tt = Tables(t);
            if (tt.cls == 0)
            {
                l.NewTable();
                tt.cls = MakeRef(l, -1);
                l.NewTable();
                tt.sgetters = MakeRef(l, -1);
                l.NewTable();
                tt.ssetters = MakeRef(l, -1);
                l.RawGetInteger(LuaRegistry.Index, clsmetaRef);
                l.Insert(-4);
                PushObject(l, t);
                l.Call(4, 0);
            }
            return tt;
        }

        // A C# function as a Lua function: exceptions and luaL_error become Lua errors.
        internal void PushFunction(KeraLua.Lua l, LuaDLL.lua_CSFunction f)
        {
            KeraLua.LuaFunction native = Adapt(f);
            keepAlive.Add(native);
            l.RawGetInteger(LuaRegistry.Index, guardRef);
            l.PushCFunction(native);
            l.Call(1, 1);
        }

        static KeraLua.LuaFunction Adapt(LuaDLL.lua_CSFunction f)
        {
            return L =>
            {
                try
                {
                    return f(L);
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException && e.InnerException != null)
                    {
                        e = e.InnerException;
                    }
                    return LuaDLL.Lua.luaL_error(L, e is LuaException ? e.Message : "C# error: " + e);
                }
            };
        }

        // Pops the top value into the registry (or copies the value at index when index is given).
        internal int MakeRef(KeraLua.Lua l, int index = 0)
        {
            ReleasePending(l);
            if (index != 0)
            {
                l.PushCopy(index);
            }
            return l.Ref(LuaRegistry.Index);
        }

        internal void ReleasePending(KeraLua.Lua l)
        {
            int r;
            while (pendingUnrefs.TryDequeue(out r))
            {
                l.Unref(LuaRegistry.Index, r);
            }
        }

        // ---- Lua -> C# ----

        internal object ToCSObject(KeraLua.Lua l, int index)
        {
            if (l.Type(index) != LuaType.UserData || !l.GetMetaTable(index))
            {
                return null;
            }
            l.PushString("__csobj");
            bool ours = l.RawGet(-2) == LuaType.Boolean;
            l.Pop(2);
            return ours ? objects[Marshal.ReadInt32(l.ToUserData(index))] : null;
        }

        static bool IsIntegral(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    return !t.IsEnum;
            }
            return false;
        }

        static bool IsFloat(Type t)
        {
            return t == typeof(float) || t == typeof(double) || t == typeof(decimal);
        }

        static bool IsStructFromTable(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t != typeof(decimal) && Nullable.GetUnderlyingType(t) == null;
        }

        // 0: the Lua value at index can't become a t; 1: it can; 2: exact kind.
        internal int Score(KeraLua.Lua l, int index, Type t)
        {
            Type u = Nullable.GetUnderlyingType(t);
            LuaType lt = l.Type(index);
            if (u != null)
            {
                if (lt == LuaType.Nil || lt == LuaType.None)
                {
                    return 2;
                }
                t = u;
            }
            if (t == typeof(object))
            {
                return 1;
            }
            switch (lt)
            {
                case LuaType.None:
                case LuaType.Nil:
                    return t.IsValueType ? 0 : 1;
                case LuaType.Boolean:
                    return t == typeof(bool) ? 2 : 0;
                case LuaType.Number:
                    if (IsIntegral(t) || IsFloat(t))
                    {
                        return l.IsInteger(index) == IsIntegral(t) ? 2 : 1;
                    }
                    return t.IsEnum ? 1 : 0;
                case LuaType.String:
                    return t == typeof(string) ? 2 : t == typeof(byte[]) ? 1 : 0;
                case LuaType.Table:
                    return t == typeof(LuaTable) ? 2 : IsStructFromTable(t) ? 1 : 0;
                case LuaType.Function:
                    return t == typeof(LuaFunction) ? 2 : typeof(Delegate).IsAssignableFrom(t) ? 1 : 0;
                case LuaType.UserData:
                    object o = ToCSObject(l, index);
                    return o == null || !t.IsInstanceOfType(o) ? 0 : o.GetType() == t ? 2 : 1;
                case LuaType.LightUserData:
                    return t == typeof(IntPtr) ? 2 : 0;
            }
            return 0;
        }

        internal object GetObject(KeraLua.Lua l, int index, Type t)
        {
            if (t.IsByRef)
            {
                t = t.GetElementType();
            }
            LuaType lt = l.Type(index);
            Type u = Nullable.GetUnderlyingType(t);
            if (u != null)
            {
                if (lt == LuaType.Nil || lt == LuaType.None)
                {
                    return null;
                }
                t = u;
            }
            switch (lt)
            {
                case LuaType.None:
                case LuaType.Nil:
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case LuaType.Boolean:
                    if (t == typeof(bool) || t == typeof(object))
                    {
                        return l.ToBoolean(index);
                    }
                    break;
                case LuaType.Number:
                    bool isInt = l.IsInteger(index);
                    if (t == typeof(object))
                    {
                        return isInt ? (object)l.ToInteger(index) : l.ToNumber(index);
                    }
                    if (t.IsEnum)
                    {
                        return Enum.ToObject(t, isInt ? l.ToInteger(index) : (long)l.ToNumber(index));
                    }
                    if (IsIntegral(t))
                    {
                        return Convert.ChangeType(isInt ? l.ToInteger(index) : (long)l.ToNumber(index), t);
                    }
                    if (IsFloat(t))
                    {
                        return Convert.ChangeType(l.ToNumber(index), t);
                    }
                    if (t == typeof(string))
                    {
                        return LuaDLL.Lua.ToString(l, index);
                    }
                    break;
                case LuaType.String:
                    if (t == typeof(string) || t == typeof(object))
                    {
                        return LuaDLL.Lua.ToString(l, index);
                    }
                    if (t == typeof(byte[]))
                    {
                        return l.ToBuffer(index, false);
                    }
                    break;
                case LuaType.Table:
                    if (t == typeof(LuaTable) || t == typeof(object))
                    {
                        return new LuaTable(MakeRef(l, index), env);
                    }
                    if (IsStructFromTable(t))
                    {
                        return StructFromTable(l, index, t);
                    }
                    // In this stub, a table bound for an array, List, Dictionary, class or
                    // interface ends in the InvalidCastException below; xLua fills or maps those
                    // types from the table's contents.
                    break;
                case LuaType.Function:
                    if (t == typeof(LuaFunction) || t == typeof(object))
                    {
                        return new LuaFunction(MakeRef(l, index), env);
                    }
                    if (typeof(Delegate).IsAssignableFrom(t))
                    {
                        return CreateDelegate(t, new LuaFunction(MakeRef(l, index), env));
                    }
                    break;
                case LuaType.UserData:
                    object o = ToCSObject(l, index);
                    if (o == null || t.IsInstanceOfType(o))
                    {
                        return o;
                    }
                    break;
                case LuaType.LightUserData:
                    if (t == typeof(IntPtr) || t == typeof(object))
                    {
                        return l.ToUserData(index);
                    }
                    break;
            }
            throw new InvalidCastException("cannot convert a Lua " + l.TypeName(index) + " to " + t.FullName);
        }

        object StructFromTable(KeraLua.Lua l, int index, Type t)
        {
            index = l.AbsIndex(index);
            object o = Activator.CreateInstance(t);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                LuaDLL.Lua.PushString(l, f.Name);
                if (l.RawGet(index) != LuaType.Nil)
                {
                    f.SetValue(o, GetObject(l, -1, f.FieldType));
                }
                l.Pop(1);
            }
            return o;
        }

        // A delegate of type t whose invocation calls f (arguments pushed, the result converted back).
        internal Delegate CreateDelegate(Type t, LuaFunction f)
        {
            Func<LuaFunction, Delegate> factory;
            if (!delegateFactories.TryGetValue(t, out factory))
            {
                MethodInfo invoke = t.GetMethod("Invoke");
                ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                ParameterExpression fn = Expression.Parameter(typeof(LuaFunction), "fn");
                Expression call = Expression.Call(fn, typeof(LuaFunction).GetMethod("InvokeForDelegate", BindingFlags.NonPublic | BindingFlags.Instance),
                    Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))),
                    Expression.Constant(invoke.ReturnType, typeof(Type)));
                Expression body = invoke.ReturnType == typeof(void) ? Expression.Block(typeof(void), call) : Expression.Convert(call, invoke.ReturnType);
                factory = Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(t, body, ps), fn).Compile();
                delegateFactories[t] = factory;
            }
            Delegate d = factory(f);
            luaDelegates.AddOrUpdate(d, f);
            return d;
        }

        internal void PCall(KeraLua.Lua l, int nargs, int nresults)
        {
            int fn = l.GetTop() - nargs;
            l.RawGetInteger(LuaRegistry.Index, tracebackRef);
            l.Insert(fn);
            if (l.PCall(nargs, nresults, fn) != LuaStatus.OK)
            {
                string msg = ErrorText(l);
                l.SetTop(fn - 1);
                throw new LuaException(msg);
            }
            l.Remove(fn);
        }

        internal string ErrorText(KeraLua.Lua l)
        {
            return l.Type(-1) == LuaType.String ? LuaDLL.Lua.ToString(l, -1) : "(the Lua error is a " + l.TypeName(-1) + ", not a string)";
        }

        internal object[] Results(KeraLua.Lua l, int oldTop)
        {
            object[] r = new object[l.GetTop() - oldTop];
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = GetObject(l, oldTop + 1 + i, typeof(object));
            }
            return r;
        }

        // ---- reflection ----

        Member FindMember(Type t, string name, bool isStatic)
        {
            (Type, string, bool) key = (t, name, isStatic);
            Member m;
            if (members.TryGetValue(key, out m))
            {
                return m;
            }
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            m = new Member();
            m.methods = t.GetMethods(flags).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
            m.field = t.GetFields(flags).FirstOrDefault(x => x.Name == name);
            m.property = t.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
            m.nested = isStatic ? t.GetNestedType(name, BindingFlags.Public) : null;
            m.ev = t.GetEvent(name, flags);
            if (m.methods.Length == 0)
            {
                m.methods = null;
            }
            members[key] = m;
            return m;
        }

        // Picks the overload whose parameters accept the Lua arguments first..first+n-1, and converts them.
        MethodBase Resolve(KeraLua.Lua l, MethodBase[] candidates, int first, int n, out object[] args)
        {
            MethodBase best = null;
            int bestScore = -1;
            foreach (MethodBase m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (n > ps.Length || ps.Any(p => p.ParameterType.IsByRef) || ps.Skip(n).Any(p => !p.HasDefaultValue))
                {
                    continue;
                }
                int score = 0;
                for (int i = 0; i < n && score >= 0; i++)
                {
                    int s = Score(l, first + i, ps[i].ParameterType);
                    score = s == 0 ? -1 : score + s;
                }
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                }
            }
            args = null;
            if (best != null)
            {
                ParameterInfo[] ps = best.GetParameters();
                args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    args[i] = i < n ? GetObject(l, first + i, ps[i].ParameterType) : ps[i].DefaultValue;
                }
            }
            return best;
        }

        int CallMethod(IntPtr L, Type t, MethodBase[] candidates, bool isStatic)
        {
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            string name = t.FullName + "." + candidates[0].Name;
            object self = null;
            if (!isStatic)
            {
                self = ToCSObject(l, 1);
                if (self == null)
                {
                    return LuaDLL.Lua.luaL_error(L, "invalid self for " + name + " (call an instance method with ':')");
                }
            }
            int first = isStatic ? 1 : 2;
            object[] args;
            MethodBase m = Resolve(l, candidates, first, l.GetTop() - first + 1, out args);
            if (m == null)
            {
                return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + name);
            }
            object ret = m.Invoke(self, args);
            if (((MethodInfo)m).ReturnType == typeof(void))
            {
                return 0;
            }
            PushAny(l, ret);
            return 1;
        }

        void PushMethod(KeraLua.Lua l, Type t, MethodBase[] candidates, bool isStatic)
        {
            PushFunction(l, L => CallMethod(L, t, candidates, isStatic));
        }

        static ObjectTranslator Of(IntPtr L)
        {
            return ObjectTranslatorPool.Instance.Find(L);
        }

        // (T, key) -> static member value; a second result true tells Lua to cache it in the class table
        static int StaticIndex(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            Type t = (Type)tr.ToCSObject(l, 1);
            string name = LuaDLL.Lua.ToString(l, 2);
            Member m = name == null ? null : tr.FindMember(t, name, true);
            if (m == null)
            {
                return 0;
            }
            if (m.methods != null)
            {
                tr.PushMethod(l, t, m.methods, true);
            }
            else if (m.field != null)
            {
                tr.PushAny(l, m.field.GetValue(null));
                return 1;
            }
            else if (m.property != null && m.property.GetGetMethod() != null)
            {
                tr.PushAny(l, m.property.GetValue(null));
                return 1;
            }
            else if (m.nested != null)
            {
                l.RawGetInteger(LuaRegistry.Index, tr.ClassTables(l, m.nested).cls);
            }
            else if (m.ev != null)
            {
                // T.event('+', f) adds a handler, as xLua's Lua code does
                EventInfo ev = m.ev;
                tr.PushFunction(l, L2 =>
                {
                    KeraLua.Lua l2 = KeraLua.Lua.FromIntPtr(L2);
                    // The first argument, '+' or '-', is never read, so T.event('-', f) also adds
                    // the handler here; in xLua, '-' removes it.
                    ev.AddEventHandler(null, (Delegate)tr.GetObject(l2, 2, ev.EventHandlerType));
                    return 0;
                });
            }
            else
            {
                return 0;
            }
            l.PushBoolean(true);
            return 2;
        }

        static int StaticNewIndex(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            Type t = (Type)tr.ToCSObject(l, 1);
            string name = LuaDLL.Lua.ToString(l, 2);
            Member m = tr.FindMember(t, name ?? "", true);
            if (m.field != null)
            {
                m.field.SetValue(null, tr.GetObject(l, 3, m.field.FieldType));
            }
            else if (m.property != null && m.property.GetSetMethod() != null)
            {
                m.property.SetValue(null, tr.GetObject(l, 3, m.property.PropertyType));
            }
            else
            {
                return LuaDLL.Lua.luaL_error(L, "no static field or property " + name + " to set in " + t.FullName);
            }
            return 0;
        }

        // (T, args...) -> new T(args...)
        static int NewObject(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            Type t = (Type)tr.ToCSObject(l, 1);
            int n = l.GetTop() - 1;
            object[] args;
            if (t.IsValueType && n == 0)
            {
                tr.PushAny(l, Activator.CreateInstance(t));
                return 1;
            }
            MethodBase c = tr.Resolve(l, t.GetConstructors(), 2, n, out args);
            if (c == null)
            {
                return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + t.FullName + " constructor");
            }
            tr.PushAny(l, ((ConstructorInfo)c).Invoke(args));
            return 1;
        }

        // (obj, key) -> member value; a second result true tells Lua to cache it (a method) in the type's method table
        static int ObjectIndex(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            object o = tr.ToCSObject(l, 1);
            if (l.Type(2) == LuaType.Number)
            {
                IList list = o as IList;
                if (list == null)
                {
                    return LuaDLL.Lua.luaL_error(L, o.GetType().FullName + " can't be indexed by a number");
                }
                tr.PushAny(l, list[(int)l.ToInteger(2)]);
                return 1;
            }
            string name = LuaDLL.Lua.ToString(l, 2);
            Member m = name == null ? null : tr.FindMember(o.GetType(), name, false);
            if (m == null)
            {
                return 0;
            }
            if (m.methods != null)
            {
                tr.PushMethod(l, o.GetType(), m.methods, false);
                l.PushBoolean(true);
                return 2;
            }
            if (m.field != null)
            {
                tr.PushAny(l, m.field.GetValue(o));
                return 1;
            }
            if (m.property != null && m.property.GetGetMethod() != null)
            {
                tr.PushAny(l, m.property.GetValue(o));
                return 1;
            }
            // An instance event found by FindMember is never reached here, so obj:Event('+', f)
            // sees nil in this stub; xLua adds or removes instance event handlers this way.
            return 0;
        }

        static int ObjectNewIndex(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            object o = tr.ToCSObject(l, 1);
            if (l.Type(2) == LuaType.Number && o is IList list)
            {
                Type elem = o.GetType().IsArray ? o.GetType().GetElementType() : (o.GetType().GetGenericArguments().FirstOrDefault() ?? typeof(object));
                list[(int)l.ToInteger(2)] = tr.GetObject(l, 3, elem);
                return 0;
            }
            string name = LuaDLL.Lua.ToString(l, 2);
            Member m = tr.FindMember(o.GetType(), name ?? "", false);
            if (m.field != null)
            {
                m.field.SetValue(o, tr.GetObject(l, 3, m.field.FieldType));
            }
            else if (m.property != null && m.property.GetSetMethod() != null)
            {
                m.property.SetValue(o, tr.GetObject(l, 3, m.property.PropertyType));
            }
            else
            {
                return LuaDLL.Lua.luaL_error(L, "no field or property " + name + " to set in " + o.GetType().FullName);
            }
            return 0;
        }

        // __call on a delegate userdata
        static int ObjectCall(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            Delegate d = tr.ToCSObject(l, 1) as Delegate;
            if (d == null)
            {
                return LuaDLL.Lua.luaL_error(L, "attempt to call a C# object that is not a delegate");
            }
            MethodInfo invoke = d.GetType().GetMethod("Invoke");
            object[] args;
            if (tr.Resolve(l, new MethodBase[] { invoke }, 2, l.GetTop() - 1, out args) == null)
            {
                return LuaDLL.Lua.luaL_error(L, "invalid arguments to delegate " + d.GetType().FullName);
            }
            object ret = d.DynamicInvoke(args);
            if (invoke.ReturnType == typeof(void))
            {
                return 0;
            }
            tr.PushAny(l, ret);
            return 1;
        }

        static int ObjectToString(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            object o = tr.ToCSObject(l, 1);
            LuaDLL.Lua.PushString(l, o == null ? "null" : o.ToString());
            return 1;
        }

        // __gc: Lua no longer holds the userdata
        static int Collect(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            int id = Marshal.ReadInt32(l.ToUserData(1));
            object o = tr.objects[id];
            int current;
            if (o != null && tr.objectIds.TryGetValue(o, out current) && current == id)
            {
                tr.objectIds.Remove(o);
            }
            tr.objects[id] = null;
            tr.freeIds.Push(id);
            return 0;
        }

        static int Write(IntPtr L)
        {
            // Lua print ends here and writes to Console.Out in this stub; in Unity, xLua's print
            // goes to UnityEngine.Debug.Log instead.
            Console.Out.WriteLine(LuaDLL.Lua.ToString(KeraLua.Lua.FromIntPtr(L), 1));
            return 0;
        }

        // CS.a.b...: a type by full name from any loaded assembly (its class table), else a namespace table, else nil
        static int NamespaceIndex(IntPtr L)
        {
            ObjectTranslator tr = Of(L);
            KeraLua.Lua l = KeraLua.Lua.FromIntPtr(L);
            string name = LuaDLL.Lua.ToString(l, 2);
            if (name == null || l.Type(2) != LuaType.String)
            {
                return 0;
            }
            l.PushString(".");
            l.RawGet(1);
            string prefix = LuaDLL.Lua.ToString(l, -1);
            string full = prefix == "" ? name : prefix + "." + name;
            Type t = FindType(full);
            if (t == null && !tr.IsNamespace(full) && LoadReferences())
            {
                t = FindType(full);
            }
            if (t != null)
            {
                l.RawGetInteger(LuaRegistry.Index, tr.ClassTables(l, t).cls);
            }
            else if (tr.IsNamespace(full))
            {
                l.NewTable();
                LuaDLL.Lua.PushString(l, full);
                l.SetField(-2, ".");
                l.RawGetInteger(LuaRegistry.Index, tr.nsmetaRef);
                l.SetMetaTable(-2);
            }
            else
            {
                return 0;
            }
            l.PushCopy(2);
            l.PushCopy(-2);
            l.RawSet(1);
            return 1;
        }

        static Type FindType(string fullName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(fullName, false);
                if (t != null && t.IsPublic)
                {
                    return t;
                }
            }
            return null;
        }

        // Assemblies load lazily: on a miss, load what the loaded ones reference (transitively). True if any was new.
        static bool LoadReferences()
        {
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            HashSet<string> seen = new HashSet<string>(loaded.Select(a => a.GetName().Name));
            Queue<Assembly> queue = new Queue<Assembly>(loaded);
            bool any = false;
            while (queue.Count > 0)
            {
                foreach (AssemblyName n in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (seen.Add(n.Name))
                    {
                        try
                        {
                            queue.Enqueue(Assembly.Load(n));
                            any = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return any;
        }

        bool IsNamespace(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (namespaces == null || namespacesFrom != all.Length)
            {
                namespaces = new HashSet<string>();
                foreach (Assembly a in all)
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(x => x != null).ToArray();
                    }
                    foreach (string ns in types.Select(x => x.Namespace).Where(x => x != null).Distinct())
                    {
                        for (string s = ns; ; s = s.Substring(0, s.LastIndexOf('.')))
                        {
                            namespaces.Add(s);
                            if (s.IndexOf('.') < 0)
                            {
                                break;
                            }
                        }
                    }
                }
                namespacesFrom = all.Length;
            }
            return namespaces.Contains(name);
        }
    }
}
