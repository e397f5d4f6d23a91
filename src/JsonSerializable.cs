/// <summary>
/// State that SaveManager writes and reads as a JSON string.
/// </summary>
public interface JsonSerializable
{
	string ToJson();

	void FromJson(string json);
}
