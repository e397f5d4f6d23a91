/*
 * Owns the Settings instance, loading it from SaveManager on first access or in Awake and saving
 * it on demand. Load, Revert and ResetToDefault replace the object, so handlers attached to the
 * old Settings' events stop receiving changes.
 */
using UnityEngine;

public class SettingsManager : Singleton<SettingsManager>
{
	private Settings _settings;

	/*
	 * Properties
	 */
	public Settings Settings
	{
		get
		{
			if (_settings == null)
				Load();

			return _settings;
		}

		private set
		{
			_settings = value;
		}
	}

	public SystemLanguage Language
	{
		get
		{
			return _settings.Language;
		}
	}

	/*
	 * Lifecycle methods
	 */
	private void Awake()
	{
		if (_settings == null)
			Load();
	}

	/*
	 * Methods
	 */
	public void Save()
	{
		Singleton<SaveManager>.Instance.Save(Settings.SaveKey, Settings);
	}

	public void Revert()
	{
		Load();
	}

	public void ResetToDefault()
	{
		Settings = new Settings();
		Settings.Language = Application.systemLanguage;
		Save();
	}

	private void Load()
	{
		Settings = new Settings();
		Settings.Language = Application.systemLanguage;

		// Stored keys overwrite the fresh defaults, while Language always comes from the system.
		Singleton<SaveManager>.Instance.Load(Settings.SaveKey, Settings);
	}
}
