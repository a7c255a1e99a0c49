/*
 * Extension helpers for dictionary lookups with defaults, element-wise int array scaling, and
 * string repetition.
 */
using System.Collections.Generic;

public static class ExtendMethod
{
    public static bool GetBoolValue(this Dictionary<string, object> dic, string key, bool defaultValue = false)
    {
        if (dic.ContainsKey(key))
        {
            // A missing key gives the default, but a present value that is not a bool throws
            // InvalidCastException.
            return (bool)dic[key];
        }
        return defaultValue;
    }

    public static T GetValue<T>(this Dictionary<string, object> dic, string key, T defaultValue)
    {
        T t = defaultValue;
        if(dic.ContainsKey(key))
        {
            // Unboxing needs the exact stored type, so a boxed long read as int throws.
            t = (T)dic[key];
        }

        return t;
    }


    public static int[] Multiply(this int[] array, int x)
    {
        int l = array.Length;
        int[] o = new int[l];
        for (int i = 0; i < l; i++)
        {
            o[i] = array[i] * x;
        }
        return o;
    }

    public static int[] Divide(this int[] array, int x)
    {
        // A zero divisor acts as 1; division truncates toward zero, so {7,-7} divided by 2 gives
        // {3,-3}.
        x = x == 0 ? 1 : x;
        int l = array.Length;
        int[] o = new int[l];
        for (int i = 0; i < l; i++)
        {
            o[i] = array[i] / x;
        }
        return o;
    }

    public static string Repeat(this string str, int n)
    {
        string r = string.Empty;
        for (int i = 0; i < n; i++)
            r += str;
        return r;
    }
}
