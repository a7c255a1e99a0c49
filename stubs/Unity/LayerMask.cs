// Stand-in for the Unity engine: LayerMask and the project's layer names (SetLayerName stands in for the settings).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = NewNames();

        static string[] NewNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        /// <summary>Names layer 0..31, as the project settings do in Unity.</summary>
        public static void SetLayerName(int layer, string name)
        {
            s_Names[layer] = name;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
            {
                if (s_Names[i] != null && s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
