// Stand-in for the Unity engine: the project's assets, a registry of objects by path (what Resources/asset bundles
// give the game in Unity). Files become TextAssets; a prefab is a plain GameObject kept under the inactive holder
// object (Assets.Holder) so it never runs; build a prefab under Holder so its scripts don't wake up, then Register it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Assets
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static GameObject s_Holder;

        // The inactive, scene-independent parent of every registered prefab.
        public static Transform Holder
        {
            get
            {
                if (s_Holder == null)
                {
                    s_Holder = new GameObject("[Assets]");
                    s_Holder.SetActive(false);
                    s_Holder.m_KeepOnLoad = true;
                }
                return s_Holder.transform;
            }
        }

        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && go.transform.parent == null)
            {
                go.transform.SetParent(Holder, false);
            }
            s_Assets[path] = asset;
        }

        // Registers every file under dir as a TextAsset, by prefix + relative path with and without its extension.
        public static void RegisterFolder(string dir, string prefix = "")
        {
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(dir, file).Replace('\\', '/');
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileNameWithoutExtension(file);
                s_Assets[prefix + relative] = asset;
                string dot = Path.GetExtension(relative);
                s_Assets[prefix + relative.Substring(0, relative.Length - dot.Length)] = asset;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // The asset at path if it is of type t (a component type finds that component on a prefab); else null.
        public static Object Load(string path, Type t)
        {
            Object asset;
            if (path == null || !s_Assets.TryGetValue(path, out asset) || asset == null)
            {
                return null;
            }
            if (t.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }

        // After Frames.Reset: the prefabs are gone with every other object; file assets stay registered.
        internal static void Forget()
        {
            List<string> dead = new List<string>();
            foreach (KeyValuePair<string, Object> pair in s_Assets)
            {
                if (pair.Value == null)
                {
                    dead.Add(pair.Key);
                }
            }
            foreach (string path in dead)
            {
                s_Assets.Remove(path);
            }
            s_Holder = null;
        }
    }
}
