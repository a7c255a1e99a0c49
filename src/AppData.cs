using System;
using UnityEngine;

/// <summary>
/// Per-install data: the device id, made once (32 hex characters) and kept in PlayerPrefs.
/// </summary>
public static class AppData
{
    public static string DeviceId
    {
        get
        {
            string id = PlayerPrefs.GetString("DeviceId", string.Empty);
            if (id.Length < 9)
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("DeviceId", id);
            }
            return id;
        }
    }
}
