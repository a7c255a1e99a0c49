using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using NorvaBex.GameClient.Context;

/// <summary>
/// The hot update: reads the manifest {resUrl}/update/files.txt (one `relativePath|md5hex|size` a line), downloads
/// the files that are missing or differ into Config.UpdatePath, reports its progress and then calls UpdateComplete.
/// A manifest that cannot be fetched ends the update with the files already there.
/// </summary>
public class AssetsUpdater : MonoBehaviour
{
    static AssetsUpdater instance;

    public Action UpdateComplete;
    /// <summary>
    /// (type, index, total): type 0 while checking, 1 as each file starts downloading (index: the files
    /// stored so far) and once it is stored.
    /// </summary>
    public Action<int, int, int> OnProgress;
    /// <summary>
    /// Check only, download nothing.
    /// </summary>
    public bool ignoreAssetBundle;
    /// <summary>
    /// Set false to stop downloading after the current file (the update then does not complete).
    /// </summary>
    public bool couldContinue = true;
    public long sumLoadedBytes;
    public long sumUpdateBytes;

    public static AssetsUpdater Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void StartUpdate(Config config)
    {
        StartCoroutine(IE_Update(config));
    }

    IEnumerator IE_Update(Config config)
    {
        string baseUrl = config.ResUrl.TrimEnd('/') + "/update/";
        if (OnProgress != null) OnProgress(0, 0, 0);
        WWW manifest = new WWW(baseUrl + "files.txt?" + DateTime.Now.Ticks);
        yield return manifest;
        List<string[]> todo = new List<string[]>();
        if (manifest.error != null)
        {
            Debug.LogError("AssetsUpdater: manifest " + manifest.error);
        }
        else
        {
            foreach (string line in manifest.text.Split('\n'))
            {
                string[] entry = line.Trim().Split('|');
                if (entry.Length == 3 && Md5Of(Path.Combine(config.UpdatePath, entry[0])) != entry[1].ToLowerInvariant())
                {
                    todo.Add(entry);
                    sumUpdateBytes += long.Parse(entry[2]);
                }
            }
        }
        Debug.Log("AssetsUpdater: " + todo.Count + " file(s) to update, " + sumUpdateBytes + " bytes");
        for (int i = 0; i < todo.Count && !ignoreAssetBundle; i++)
        {
            if (!couldContinue)
            {
                yield break;
            }
            WWW www = new WWW(baseUrl + todo[i][0]);
            if (OnProgress != null) OnProgress(1, i, todo.Count);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError("AssetsUpdater: " + todo[i][0] + " " + www.error);
                continue;
            }
            string path = Path.Combine(config.UpdatePath, todo[i][0]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
            sumLoadedBytes += www.bytes.Length;
            if (OnProgress != null) OnProgress(1, i + 1, todo.Count);
        }
        if (UpdateComplete != null) UpdateComplete();
    }

    static string Md5Of(string path)
    {
        if (!File.Exists(path))
        {
            return "";
        }
        using (MD5 md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
        }
    }
}
