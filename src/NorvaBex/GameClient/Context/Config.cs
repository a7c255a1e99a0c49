using System.IO;
using UnityEngine;

namespace NorvaBex.GameClient.Context
{
    /// <summary>
    /// Where the hot update comes from (the content server of the settings file) and where it is stored.
    /// </summary>
    public class Config
    {
        public string ResUrl
        {
            get { return App.Get().resUrl; }
        }

        public string UpdatePath
        {
            get { return Path.Combine(Application.persistentDataPath, "update"); }
        }
    }
}
