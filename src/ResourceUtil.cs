/*
 * Logs the names of all loaded objects of a type, numbered by array index and skipping unnamed
 * ones, flushing the log once at index 500.
 */
using UnityEngine;

public class ResourceUtil
{
	public static void ListByType(System.Type type)
	{
		Object[] objects = Resources.FindObjectsOfTypeAll(type);
		string log = string.Empty;

		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i].name == string.Empty)
				continue;

			log += i + ". " + objects[i].name + '\n';

			if (i == 500)
			{
				Debug.Log(log);
				log = string.Empty;
			}
		}

		Debug.Log(log);
	}
}
