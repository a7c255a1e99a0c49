// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement) and AsyncOperation. A scene is a builder the
// host registers by name. Loading (at the start of the next frame, as in Unity) destroys the root objects not marked
// DontDestroyOnLoad (Single mode), runs the builder and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static Scene s_Active = new Scene("", -1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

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

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(NameOf(sceneBuildIndex), mode);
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

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_Scenes.Count ? s_Scenes[buildIndex].Key : "#" + buildIndex;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int index = s_Scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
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
                s_Active = new Scene(name, index);
            }
            s_Scenes[index].Value();
            if (sceneLoaded != null)
            {
                foreach (Delegate d in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        ((UnityAction<Scene, LoadSceneMode>)d)(new Scene(name, index), mode);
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
            s_Active = new Scene("", -1);
            sceneLoaded = null;
        }
    }
}
