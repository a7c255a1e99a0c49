using UnityEngine;

namespace NorvaBex.GameClient.Context
{
    /// <summary>
    /// Loads assets by their project path from the engine's asset registry (data files are TextAssets there).
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// The asset, or null when nothing is registered under the path. `cache` is accepted as callers pass it; assets are always shared.
        /// </summary>
        public T LoadAsset<T>(string assetPath, bool cache = true) where T : Object
        {
            T asset = Assets.Load<T>(assetPath);
            if (asset == null)
            {
                Debug.LogError("Loader: no asset " + assetPath);
            }
            return asset;
        }
    }
}
