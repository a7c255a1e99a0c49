/*
 * Singleton that fetches server list and login type JSON from a CDN folder named by platform and
 * app version, and caches both. LoadCDNData must succeed before the URL and entry getters run,
 * since they look up channelName in the cached table.
 */
using UnityEngine;
using System.Collections;
using NorvaBex.GameClient;
using System;
using SimpleJson;

public class URLManager : MB_Singleton<URLManager>
{

	private JsonObject m_cdnCfg = null;
	private string channelName = "None" ;
	private JsonObject m_jsonLoginType = null;

	public JsonObject CDNConfigs
	{
		get{ return m_cdnCfg;}
	}

	public string ChannelName
    {
        set { channelName = value; }
        get{ return channelName;}
    }

    void Awake()
    {
        SetInstance(this);
    }

    public void Init()
    {

    }

	public void LoadCDNData(Action<JsonObject> cb)
	{
		StartCoroutine(IE_GetCDNURL(cb));
	}

	IEnumerator IE_GetCDNURL(Action<JsonObject> cb = null)
	{
		string platForm = App.Get().GetplatForm();
		// Appending the current Ticks gives each request a distinct URL.
		string urlPath = App.Get().resUrl + SDKManager.Instance().GAME_CDN_URL + "/" + platForm + "/" + Application.version +"/serverlist.txt?" + System.DateTime.Now.Ticks;
		Debug.Log("GetCDNurl " + urlPath);

		WWW www = new WWW(urlPath);
        yield return www;
        if (www.error != null)
        {
        	if(cb != null)
        	{
				// On failure the callback gets null and the cached table keeps its previous value.
				cb(null);
			}
            Debug.LogError("Login: www.error " + www.error);
        }
        else
        {
            Debug.Log("IE_GetCDNURL: "+ www.text);
            JsonObject result =(JsonObject) SimpleJson.SimpleJson.DeserializeObject(www.text);
            m_cdnCfg = (JsonObject) result["url"];
            if(cb != null)
			{
				cb(m_cdnCfg);
			}
		}
	}

	public bool NeedBindChannel()
	{
		if(m_jsonLoginType == null) return false;
		string quickLogin = PlayerPrefs.GetString("LoginType", string.Empty);
		// True only when the login type has loaded, its bind flag is true and the stored LoginType
		// is "quick".
		return Utilss.GetBool(m_jsonLoginType, "bind", false) && quickLogin.Equals("quick");
    }

	public void GetLoginType(Action<JsonObject> act)
	{
		// A cached result answers at once; after a failed fetch the cache stays null, so the next
		// call fetches again.
		if(m_jsonLoginType != null)
		{
			act(m_jsonLoginType);
			return;
		}
		StartCoroutine(IE_GetLoginType(act));
	} 

	IEnumerator IE_GetLoginType(Action<JsonObject> act)
	{
		string platForm = App.Get().GetplatForm();
		string url = App.Get().resUrl + SDKManager.Instance().GAME_CDN_URL + "/" + platForm + "/" + Application.version +"/logintype.txt?" + System.DateTime.Now.Ticks;
		Debug.Log("IE_GetLoginType url = " + url);

		WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("Login: www.error " + www.error);
        }
        else
        {
        	Debug.Log("IE_GetLoginType text = " + www.text);
            m_jsonLoginType = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(www.text);
        }
        act(m_jsonLoginType);
	}

	public string GetLoginUrl()
	{
		JsonObject channel = (JsonObject)m_cdnCfg[channelName];
		return channel ["loginUrl"].ToString();
	}

	public string GetEntryAdd()
	{
		JsonObject channel = (JsonObject)m_cdnCfg[channelName];
		string url = channel ["entryAddr"].ToString();
		// Keeps the text before the first colon, which is the host part of entryAddr.
		return url.Split(':')[0];
	}

	public int GetEntryPort()
	{
		JsonObject channel = (JsonObject)m_cdnCfg[channelName];
		string url = channel ["entryAddr"].ToString();
		string[] urls = url.Split(':');
		if(urls.Length >= 2)
		{
			return int.Parse(urls[1]);
		}
		// An entryAddr such as name:7000 gives 7000; one with no colon falls back to 6001.
		return 6001;
	}

	public string GetPayResultUrl()
	{
		JsonObject channel = (JsonObject)m_cdnCfg[channelName];
		return channel ["payResultUrl"].ToString();
	}

}
