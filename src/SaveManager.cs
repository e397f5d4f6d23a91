/*
 * Stores JsonSerializable objects as JSON in PlayerPrefs by key, keeping the last string saved or
 * loaded in LatestData.
 */
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
	public string LatestData;

	public void Save(string key, JsonSerializable state)
	{
		string data = state.ToJson();
		LatestData = data;

		PlayerPrefs.SetString(key, data);
	}

	public void Load(string key, JsonSerializable state)
	{
		string data = PlayerPrefs.GetString(key);
		// A missing or empty key leaves the state untouched, keeping its defaults.
		if (string.IsNullOrEmpty(data))
			return;

		LatestData = data;
		state.FromJson(data);
	}

	public void Delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
