/*
 * Generic base that keeps one static instance per derived type T. Registration keeps the first
 * instance unless force is set, and destroying the registered object clears it, so Get returns
 * null until an instance registers.
 */
using System;
using UnityEngine;

namespace NorvaBex.GameClient
{
    public class MB_Singleton<T> : MonoBehaviour where T : MB_Singleton<T>
    {
        protected static T _instance;

        [Obsolete]
        public static T GetInstance()
        {
            return _instance;
        }

        public static T Get()
        {
            return _instance;
        }

        public static void SetInstance(T t, bool force = false)
        {
            if (_instance == null || force == true)
                _instance = t;
        }

        public static T SetInstanceByGameObject(GameObject go, bool force = false)
        {
            if (_instance == null || force == true)
                _instance = go.GetComponent<T>();
            return _instance;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Empty virtual hooks for subclasses; nothing in this class calls them.
        /// </summary>
        public virtual void InitSingleton()
        {
        }

        public virtual void Release()
        {
        }
    }

}
