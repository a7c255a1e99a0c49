using System;
using System.Collections;
using UnityEngine;
using SimpleJson;
using NorvaBex.GameClient;

/// <summary>
/// Base of the start-up loaders: fetches one file from the content server (App.resUrl + name) and turns allOk
/// true when the load has finished, whether or not it succeeded.
/// </summary>
public class ContentFileLoader<T> : MB_Singleton<T> where T : ContentFileLoader<T>
{
    bool loaded;

    protected virtual void Awake()
    {
        SetInstance((T)this);
    }

    public bool allOk()
    {
        return loaded;
    }

    /// <summary>
    /// Loads the file; onText gets its text, or is not called when the load failed.
    /// </summary>
    protected void Load(string fileName, Action<string> onText)
    {
        loaded = false;
        StartCoroutine(IE_Load(App.Get().resUrl + fileName, onText));
    }

    /// <summary>
    /// Loads a JSON object file.
    /// </summary>
    protected void LoadJson(string fileName, Action<JsonObject> onJson)
    {
        Load(fileName, text => onJson((JsonObject)SimpleJson.SimpleJson.DeserializeObject(text)));
    }

    IEnumerator IE_Load(string url, Action<string> onText)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(typeof(T).Name + ": " + url + " " + www.error);
        }
        else
        {
            onText(www.text);
        }
        loaded = true;
    }
}
