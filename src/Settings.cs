/*
 * Holds user audio, ads, quality and site preferences, raising a change event when MusicMute,
 * AdsEnabled, Quality or Site actually changes. Mute and SystemMute instead drive
 * AudioListener.volume directly: zero if either is set, 0.5 otherwise. ToJson and FromJson
 * round-trip only Mute, MusicMute, AdsEnabled and Quality; SystemMute, Site and Language are not
 * saved.
 */
using System;
using LitJson;
using System.Text;
using UnityEngine;

public class Settings : JsonSerializable
{
	public static string SaveKey = "Settings";

	public event EventHandler MusicMuteChanged;
	public event EventHandler AdsEnabledChanged;
	public event EventHandler QualityChanged;
	public event EventHandler SiteChanged;

	private const float Volume = 0.5f;

	private bool _adsEnabled = true;
	private bool _mute;
	private bool _systemMute;
	private bool _musicMute;
	/// <summary>
	/// Stays -1 until a quality is set or loaded; QualityManager reads this int as a Level.
	/// </summary>
	private int _quality = -1;

	private string _site;
	public SystemLanguage Language;

	public Settings()
	{
		// Constructing a Settings resets the global listener volume to 0.5 regardless of any
		// earlier mute, until Mute or SystemMute is set again.
		AudioListener.volume = Volume;
	}
	
	/*
	 * Mutable properties
	 */
	public bool Mute
	{
		get
		{
			return _mute;
		}
		set
		{
			_mute = value;
			UpdateAudioListener();
		}
	}
	
	public bool SystemMute
	{
		get
		{
			return _systemMute;
		}
		set
		{
			_systemMute = value;
			UpdateAudioListener();
		}
	}

	public bool MusicMute
	{
		get
		{
			return _musicMute;
		}
		set
		{
			if (_musicMute == value)
				return;

			_musicMute = value;

			// Copying the delegate before the null check means an unsubscribe between the check
			// and the call cannot leave a null to invoke.
			var handler = MusicMuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	public bool AdsEnabled
	{
		get
		{
			return _adsEnabled;
		}
		set
		{
			if (_adsEnabled == value)
				return;

			_adsEnabled = value;
			
			var handler = AdsEnabledChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	public int Quality
	{
		get
		{
			return _quality;
		}
		set
		{
			if (_quality == value)
				return;

			_quality = value;

			var handler = QualityChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	public string Site
	{
		get
		{
			return _site;
		}
		set
		{
			if (_site == value)
				return;

			_site = value;

			var handler = SiteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	/*
	 * Methods
	 */
	public string ToJson()
	{
		StringBuilder stringBuilder = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter(stringBuilder);
		
		jsonWriter.WriteObjectStart();
		
		jsonWriter.WritePropertyName("Mute");
		jsonWriter.Write(Mute);
		
		jsonWriter.WritePropertyName("MusicMute");
		jsonWriter.Write(MusicMute);
		
		jsonWriter.WritePropertyName("AdsEnabled");
		jsonWriter.Write(AdsEnabled);
		
		jsonWriter.WritePropertyName("Quality");
		jsonWriter.Write(Quality);
		
		jsonWriter.WriteObjectEnd();
		
		return stringBuilder.ToString();
	}
	
	public void FromJson(string json)
	{
		// Keys absent from the JSON keep their current values; assigning through the properties
		// fires the change events and applies mute to the listener.
		JsonData jsonData = JsonMapper.ToObject(json);
		
		if (jsonData.ContainsKey("Mute"))
			Mute = (bool)jsonData["Mute"];
		
		if (jsonData.ContainsKey("MusicMute"))
			MusicMute = (bool)jsonData["MusicMute"];
		
		if (jsonData.ContainsKey("AdsEnabled"))
			AdsEnabled = (bool)jsonData["AdsEnabled"];
		
		if (jsonData.ContainsKey("Quality"))
			Quality = (int)jsonData["Quality"];
	}

	private void UpdateAudioListener()
	{
		bool muted = (_mute || _systemMute);
		
		AudioListener.volume = muted ? 0 : Volume;
	}
}
