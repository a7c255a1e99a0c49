// Stand-in for the Unity engine: keyboard input (Input.GetKeyDown, KeyCode: the keys the code tests).
//
// The host presses a key with Input.PressKey(KeyCode): GetKeyDown returns true for it during the next frame only
// (from that frame's Frames.BeforeUpdate until the next one).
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
        static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key)
        {
            s_Pressed.Add(key);
            Frames.BeforeUpdate -= NextFrame; // Frames.Reset clears the event
            Frames.BeforeUpdate += NextFrame;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        static void NextFrame()
        {
            s_Down = s_Pressed;
            s_Pressed = new HashSet<KeyCode>();
        }
    }
}
