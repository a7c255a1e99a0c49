// Stand-in for the Unity engine: keyboard input (Input.GetKeyDown, KeyCode: the keys the code tests).
//
// Nothing presses a key here, so GetKeyDown is false for every key.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        B = 98,
        D = 100,
        E = 101,
        F = 102
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }
    }
}
