using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches the remote config document from Url and keeps the last good one in PlayerPrefs. One
/// instance is kept across scene loads.
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
	public const string CacheKey = "Config";

	public string Url;

	void Awake()
	{
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Answers from the cached document unless ignoreCache is set or there is none; the answer comes
	/// on a later frame.
	/// </summary>
	public ConfigResponder Load(bool ignoreCache)
	{
		ConfigResponder responder = new ConfigResponder();
		StartCoroutine(LoadCoroutine(ignoreCache, responder));
		return responder;
	}

	private IEnumerator LoadCoroutine(bool ignoreCache, ConfigResponder responder)
	{
		string cached = PlayerPrefs.GetString(CacheKey);
		if (!ignoreCache && !string.IsNullOrEmpty(cached))
		{
			yield return null;
			responder.DispatchSuccess(new Config(cached));
			yield break;
		}
		WWW www = new WWW(Url);
		yield return www;
		Config config = null;
		string error = www.error;
		if (error == null)
		{
			try
			{
				config = new Config(www.text);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
		if (error != null)
		{
			responder.DispatchError(error);
			yield break;
		}
		PlayerPrefs.SetString(CacheKey, www.text);
		responder.DispatchSuccess(config);
	}
}
