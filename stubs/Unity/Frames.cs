// Stand-in for the Unity engine: the frame driver that plays Unity's player loop (UnityEngine.Frames, used by the
// host and the tests) and Time.
//
// Step(dt) runs one frame: time advances; actions queued by Post (and scene loads) run; Start for behaviours not yet
// started; the BeforeUpdate event; Update; due Invoke/InvokeRepeating calls; coroutines; LateUpdate; coroutines
// waiting for the end of the frame; the EndOfFrame event; due Destroy calls. Engine objects belong to the thread
// that runs the frames; other threads hand work over with Post.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays the player loop by hand and owns the shared lists that Component and Coroutine fill;
    /// each Step removes destroyed behaviours, finished coroutines and cancelled invokes only after
    /// all of its phases have run. The loops over behaviours, invokes and coroutines read the count
    /// first, so items added during a phase are not visited by that same phase. Run, RunFor and
    /// RunUntil repeat Step, and RunFor and RunUntil stop on unscaled time, allowing a thousandth
    /// of a step of slack for float rounding: RunFor(1f) at 1/30 s steps gives exactly 30 frames
    /// even if the summed time lands just under 1. Quit and Reset tear everything down.
    /// </summary>
    public static class Frames
    {
        internal sealed class PendingInvoke
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly float rate; // < 0: once
            internal float due;
            internal bool cancelled;

            internal PendingInvoke(MonoBehaviour owner, string method, float due, float rate)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
                this.rate = rate;
            }
        }

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();

        public static event Action BeforeUpdate;
        public static event Action EndOfFrame;

        public static void Step(float dt = 1f / 30f)
        {
            Time.Advance(dt);

            Action action;
            while (s_Posted.TryDequeue(out action))
            {
                Run(action);
            }

            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (!mb.m_Destroyed && !mb.m_Started && mb.m_OnEnabled)
                {
                    mb.m_Started = true;
                    object r = mb.SendLifeCycle("Start");
                    if (r is System.Collections.IEnumerator && mb.m_GameObject.m_Live)
                    {
                        mb.StartCoroutine((System.Collections.IEnumerator)r);
                    }
                }
            }

            Raise(BeforeUpdate);
            SendToRunning("Update");
            RunInvokes();
            ResumeCoroutines(false);
            SendToRunning("LateUpdate");
            ResumeCoroutines(true);
            Raise(EndOfFrame);
            RunDestroys();

            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(p => p.cancelled);
        }

        public static void Run(int frames, float dt = 1f / 30f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(dt);
            }
        }

        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            float end = Time.unscaledTime + seconds - dt * 0.001f;
            while (Time.unscaledTime < end)
            {
                Step(dt);
            }
        }

        // Steps until done() is true (checked before each frame); false if maxSeconds of game time went by first.
        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = 1f / 30f)
        {
            float end = Time.unscaledTime + maxSeconds - dt * 0.001f;
            while (!done())
            {
                if (Time.unscaledTime >= end)
                {
                    return false;
                }
                Step(dt);
            }
            return true;
        }

        // Thread-safe: the action runs on the frame thread at the start of the next frame.
        public static void Post(Action a)
        {
            s_Posted.Enqueue(a);
        }

        // Sends OnApplicationQuit to the active behaviours, then destroys every object, as Unity does on quitting.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.m_Live)
                {
                    mb.SendLifeCycle("OnApplicationQuit");
                }
            }
            DestroyAll();
        }

        // Destroys every object (prefabs included) and clears events, queues, time and the active scene (between tests);
        // file assets and scene builders stay registered.
        public static void Reset()
        {
            DestroyAll();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Action ignored;
            while (s_Posted.TryDequeue(out ignored))
            {
            }
            BeforeUpdate = null;
            EndOfFrame = null;
            Time.Clear();
            Assets.Forget();
            SceneManager.Clear();
        }

        static void DestroyAll()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.m_Parent == null)
                {
                    go.DestroyNow();
                }
            }
            GameObject.s_All.Clear();
        }

        internal static void ScheduleDestroy(Object obj, float due)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, due));
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("[Exception] " + e);
        }

        static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                Run((Action)d);
            }
        }

        static void SendToRunning(string message)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (!mb.m_Destroyed && mb.m_Started && mb.m_OnEnabled)
                {
                    mb.SendLifeCycle(message);
                }
            }
        }

        static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                PendingInvoke p = s_Invokes[i];
                while (!p.cancelled && Time.time >= p.due)
                {
                    if (p.owner.m_Destroyed)
                    {
                        p.cancelled = true;
                        break;
                    }
                    if (p.rate < 0f)
                    {
                        p.cancelled = true;
                    }
                    else
                    {
                        p.due += p.rate;
                    }
                    System.Reflection.MethodInfo m = Messages.Find(p.owner.GetType(), p.method, 0);
                    if (m == null)
                    {
                        Debug.LogError("Invoke: no method " + p.method + " on " + p.owner.GetType().Name);
                        p.cancelled = true;
                        break;
                    }
                    Messages.Call(p.owner, m, null);
                }
            }
        }

        static void ResumeCoroutines(bool atEndOfFrame)
        {
            int n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (c.Ready(atEndOfFrame))
                {
                    c.Resume(atEndOfFrame);
                }
            }
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_Destroys.FindAll(d => Time.time >= d.Value);
            s_Destroys.RemoveAll(d => Time.time >= d.Value);
            foreach (KeyValuePair<Object, float> d in due)
            {
                Object.DestroyImmediate(d.Key);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt;
            // Unity scales Time.time by Time.timeScale, but this stub has no time scale, so time
            // always equals unscaledTime.
            time += deltaTime;
            smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
            frameCount++;
        }

        internal static void Clear()
        {
            deltaTime = smoothDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
