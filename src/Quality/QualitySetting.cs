using UnityEngine;

namespace Quality
{
	/// <summary>
	/// Holds the detection result so it outlives the scene that computed it.
	/// </summary>
	public class QualitySetting : Singleton<QualitySetting>
	{
		// Fields
		public bool Detected;
		public Level DetectedLevel = Level.Beautiful;
		
		
		/// <summary>
		/// Must be run on main GameObject
		/// </summary>
		public void Awake()
		{
			// Keeping this object across scene loads is what stops detection from repeating.
			DontDestroyOnLoad(gameObject);
		}
		
		/// <summary>
		/// Must be initiated by at least one script when scripts are not run at main menu
		/// </summary>
		public static void Init()
		{
			// An existing scene instance is reused before a new one is built, so only one exists.
			if (!InstanceExists())
				Create();
		}

		private static bool InstanceExists()
		{
			if (instance != null)
				return true;
			else
				instance = (QualitySetting)FindObjectOfType(typeof(QualitySetting));
			
			return instance != null;
		}

		private static void Create()
		{
			GameObject obj = new GameObject("QualitySetting");
			obj.AddComponent("QualitySetting");
			instance = obj.GetComponent<QualitySetting>();
		}
	}
}
