/*
 * Saves the optional login credentials as JSON. The credentials are written as a nested JSON
 * string made by LoginJson.ToJson, and read back from that string.
 */
using LitJson;
using Valtatro.Golf.Services.SmallWorlds.Model;
using System.Text;
using UnityEngine;


public class SmallWorldsSaveData : JsonSerializable
{
	public LoginJson Credentials;

	public SmallWorldsSaveData()
	{

	}

	public string ToJson ()
	{
		StringBuilder stringBuilder = new StringBuilder ();
		JsonWriter writer = new JsonWriter (stringBuilder);

		writer.WriteObjectStart ();

		// Null credentials are left out entirely, so the output is an empty object.
		if (Credentials != null) {
			writer.WritePropertyName("Credentials");
			writer.Write(Credentials.ToJson());
		}

		writer.WriteObjectEnd ();
		return stringBuilder.ToString ();
	}

	public void FromJson (string json)
	{
		JsonData jsonData = JsonMapper.ToObject (json);

		// If the key is absent, Credentials keeps its current value.
		if (jsonData.ContainsKey("Credentials")) {
			Credentials = new LoginJson ();
			Credentials.FromJson ((string)jsonData ["Credentials"]);
		}
	}
}
