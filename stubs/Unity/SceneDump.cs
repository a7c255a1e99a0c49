// Stand-in for the Unity engine: the screen. Nothing is drawn; Text() lists the active objects by hierarchy path with
// their world position and the text of their enabled components that have a public string `text` (UI Text).
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class SceneDump
    {
        public static string Text()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in GameObject.s_All)
            {
                if (go.transform.m_Parent == null)
                {
                    Dump(go.transform, "", sb);
                }
            }
            return sb.ToString();
        }

        static void Dump(Transform t, string parentPath, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            string path = parentPath + go.name;
            sb.Append(path).Append(' ').Append(t.position.ToString());
            foreach (Component c in go.m_Components)
            {
                PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                Behaviour b = c as Behaviour;
                if (p != null && p.PropertyType == typeof(string) && p.CanRead && (b == null || b.enabled))
                {
                    sb.Append(" text=\"").Append((string)p.GetValue(c)).Append('"');
                }
            }
            sb.Append('\n');
            foreach (Transform child in t.m_Children.ToArray())
            {
                Dump(child, path + "/", sb);
            }
        }
    }
}
