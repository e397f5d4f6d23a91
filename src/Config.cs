using LitJson;

/// <summary>
/// The remote config document; each section configures one service.
/// </summary>
public class Config
{
	private readonly JsonData document;

	public Config(string json)
	{
		document = JsonMapper.ToObject(json);
	}

	/// <summary>
	/// Hands the section's JSON to the target; a missing section leaves it as it is.
	/// </summary>
	public void Load(string section, JsonSerializable target)
	{
		if (document.ContainsKey(section))
		{
			target.FromJson(document[section].ToJson());
		}
	}
}
