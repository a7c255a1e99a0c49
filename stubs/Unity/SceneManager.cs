// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement) and AsyncOperation. A scene is a builder the
// host registers by name. Loading (at the start of the next frame, as in Unity) destroys the root objects not marked
// DontDestroyOnLoad (Single mode), runs the builder and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is kept here; Unity's AsyncOperation also offers progress, allowSceneActivation
    /// and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists in this stub; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static Scene s_Active = new Scene("");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Not a Unity method: a later registration under the same name replaces the earlier
        /// builder.
        /// </summary>
        public static void Register(string name, Action build)
        {
            s_Scenes.RemoveAll(s => s.Key == name);
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Frames.Post(() =>
            {
                Load(sceneName, mode);
                op.isDone = true;
            });
            return op;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int index = s_Scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("LoadScene: no scene registered as '" + name + "'");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.s_All.ToArray())
                {
                    if (go.transform.m_Parent == null && !go.m_KeepOnLoad)
                    {
                        go.DestroyNow();
                    }
                }
                s_Active = new Scene(name);
            }
            s_Scenes[index].Value();
            if (sceneLoaded != null)
            {
                foreach (Delegate d in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        ((UnityAction<Scene, LoadSceneMode>)d)(new Scene(name), mode);
                    }
                    catch (Exception e)
                    {
                        Frames.LogException(e);
                    }
                }
            }
        }

        // After Frames.Reset: no scene is loaded and nobody listens; the registered builders stay.
        internal static void Clear()
        {
            s_Active = new Scene("");
            sceneLoaded = null;
        }
    }
}
