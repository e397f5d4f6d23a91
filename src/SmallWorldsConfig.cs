/*
 * Holds the API base address for the service, plus flags showing whether the config loaded and any
 * error text.
 */
using LitJson;

public class SmallWorldsConfig : JsonSerializable
{
	public const string DEFAULT_URL_SMALLWORLDS = "www.smallworlds.com/api";
	public const string DEFAULT_URL_MINIMUNDOS = "game.minimundos.com.br/api";
	public bool Loaded;
	public string Error;
	public string Url = DEFAULT_URL_SMALLWORLDS;

	public string ToJson()
	{
		return null;
	}

	/// <summary>
	/// Url is replaced only when the JSON has a "Url" key. Loaded becomes true after any JSON that
	/// parses, even without that key.
	/// </summary>
	public void FromJson(string json)
	{
		JsonData jsonData = JsonMapper.ToObject(json);
		if (jsonData.ContainsKey("Url"))
		{
			Url = (string)jsonData["Url"];
		}
		Loaded = true;
	}

}
