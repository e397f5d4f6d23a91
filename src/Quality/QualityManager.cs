/*
 * Picks the Unity quality level to use: the user's choice stored as Settings.Quality, or, when
 * that is Auto, a level detected from the device. The detected level and its Detected flag live on
 * the QualitySetting object, which is kept across scene loads, so detection runs only while that
 * flag is still false. Awake makes sure that object exists, detects if needed, then applies the
 * level; setting SpecifiedQuality applies it again at once. The Level is cast to an int and used
 * directly as the quality index, so its numeric order must match the project's quality levels.
 */
using UnityEngine;
using AndroidDeviceDetection;

namespace Quality
{
	/*
	 * Sets hardware dependent Unity quality settings
	 */
	public class QualityManager : Singleton<QualityManager>
	{
		// Unity specific
		public Level IPhone;

		// iPhone
		public Level IPhone3G;
		public Level IPhone3GS;
		public Level IPhone4;
		public Level IPhone4S;
		public Level IPhone5;
		public Level IPhoneUnknown;

		// iPod
		public Level IPodTouch1Gen;
		public Level IPodTouch2Gen;
		public Level IPodTouch3Gen;
		public Level IPodTouch4Gen;
		public Level IPodTouch5Gen;
		public Level IPodTouchUnknown;

		// iPad
		public Level IPad1Gen;
		public Level IPad2Gen;
		public Level IPad3Gen;
		public Level IPad4Gen;
		public Level IPadMini1Gen;
		public Level IPadUnknown;


		/*
		 * Quality specified, by user
		 */
		public Level SpecifiedQuality
		{
			get
			{
				return (Level)Singleton<SettingsManager>.Instance.Settings.Quality;
			}
			set
			{
				// Equal values return early so the level is not re-applied; this setter does not
				// save, so callers such as ToggleSpecifiedQuality call Save themselves.
				if (SpecifiedQuality == value)
					return;

				Singleton<SettingsManager>.Instance.Settings.Quality = (int)value;
				UpdateQuality();
			}
		}

		public string SpecifiedQualityName
		{
			get
			{
				return GetQualityName(SpecifiedQuality);
			}
		}

		/*
		 * Quality automatically detected
		 */
		public Level DetectedQuality
		{
			get
			{
				return Singleton<QualitySetting>.Instance.DetectedLevel;
			}
			private set
			{
				Singleton<QualitySetting>.Instance.DetectedLevel = value;
				// Assigning a level also marks detection as done.
				Singleton<QualitySetting>.Instance.Detected = true;
			}
		}


		/*
		 * Lifecycle methods
		 */
		public void Awake()
		{
			// Init finds an existing QualitySetting or creates one, so the QualitySetting reads
			// below have an object to use.
			QualitySetting.Init();

			if (!Singleton<QualitySetting>.Instance.Detected)
				AutoDetectQuality();
			
			// Runs on every Awake, even when detection was skipped because an earlier scene
			// already did it.
			UpdateQuality();
		}


		/// <summary>
		/// Used in menu or game; cycles settings
		/// </summary>
		public void ToggleSpecifiedQuality()
		{
			// Adds one to the enum value and wraps to Auto once it passes Beautiful; e.g.
			// Beautiful plus one is over the limit and becomes Auto. The setter applies the level,
			// and the Save below persists it.
			int value = (int)SpecifiedQuality + 1;
			
			if (value > (int)Level.Beautiful)
				value = (int)Level.Auto;
			
			SpecifiedQuality = (Level)value;
			Singleton<SettingsManager>.Instance.Save();
		}


		/// <summary>
		/// Names shown to the player; any value outside the listed cases reads Unknown.
		/// </summary>
		public string GetQualityName(Level value)
		{
			switch (value)
			{
				case Level.Auto: return "Auto";
				case Level.Fastest: return "Very Low";
				case Level.Fast: return "Low";
				case Level.Simple: return "Medium";
				case Level.Good: return "High";
				case Level.Beautiful: return "Very High";
				case Level.Fantastic: return "Ultra";
				default: return "Unknown";
			}
		}

		/*
		 * Methods
		 */
		private void UpdateQuality()
		{
			Level specified = SpecifiedQuality;

			// DetectedLevel starts as Beautiful on QualitySetting, so Auto without a detection
			// still gets that level.
			if (specified == Level.Auto)
				SetQuality(DetectedQuality);
			else
				SetQuality(specified);
		}

		private void AutoDetectQuality()
		{
			// Repeats the caller's guard so a later call cannot overwrite an earlier result.
			if (Singleton<QualitySetting>.Instance.Detected)
				return;

			DisplaySystemInfo();

			try
			{
				// Any exception thrown while detecting lands on Good below, while a detector that
				// finds no device returns Beautiful.
				DetectedQuality = DetectQualityOnAndroid();
			}
			catch (System.Exception)
			{
				// If specific models could not be determined, fall back to a fixed level
				DetectedQuality = Level.Good;
			}

			Singleton<QualitySetting>.Instance.Detected = true;
		}
		
		private void DisplaySystemInfo()
		{
			Debug.Log("SystemInfo: " +
			          "deviceModel = " + SystemInfo.deviceModel + ", " +
			          "deviceName = " + SystemInfo.deviceName + ", " +
			          "deviceType = " + SystemInfo.deviceType + ", " +
			          "deviceUniqueIdentifier = " + SystemInfo.deviceUniqueIdentifier + ", " +
			          "graphicsDeviceID = " + SystemInfo.graphicsDeviceID + ", " +
			          "graphicsDeviceName = " + SystemInfo.graphicsDeviceName + ", " +
			          "graphicsDeviceVendor = " + SystemInfo.graphicsDeviceVendor + ", " +
			          "graphicsDeviceVendorID = " + SystemInfo.graphicsDeviceVendorID + ", " +
			          "graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion + ", " +
			          "graphicsMemorySize = " + SystemInfo.graphicsMemorySize + ", " +
			          "graphicsPixelFillrate = " + SystemInfo.graphicsPixelFillrate + ", " +
			          "graphicsShaderLevel = " + SystemInfo.graphicsShaderLevel + ", " +
			          "operatingSystem = " + SystemInfo.operatingSystem + ", " +
			          "processorCount = " + SystemInfo.processorCount + ", " +
			          "processorType = " + SystemInfo.processorType + ", " +
			          "supportedRenderTargetCount = " + SystemInfo.supportedRenderTargetCount + ", " +
			          "supports3DTextures = " + SystemInfo.supports3DTextures + ", " +
			          "supportsAccelerometer = " + SystemInfo.supportsAccelerometer + ", " +
			          "supportsComputeShaders = " + SystemInfo.supportsComputeShaders + ", " +
			          "supportsGyroscope = " + SystemInfo.supportsGyroscope + ", " +
			          "supportsImageEffects = " + SystemInfo.supportsImageEffects + ", " +
			          "supportsInstancing = " + SystemInfo.supportsInstancing + ", " +
			          "supportsLocationService = " + SystemInfo.supportsLocationService + ", " +
			          "supportsRenderTextures = " + SystemInfo.supportsRenderTextures + ", " +
			          "supportsShadows = " + SystemInfo.supportsShadows + ", " +
			          "supportsVertexPrograms = " + SystemInfo.supportsVertexPrograms + ", " +
			          "supportsVibration = " + SystemInfo.supportsVibration + ", " +
			          "systemMemorySize = " + SystemInfo.systemMemorySize);
		}

		private Level DetectQualityOnAndroid()
		{
			AndroidDeviceDetector detector = GetComponent<AndroidDeviceDetector>();
			AndroidDevice device = detector.Detect();
			if (device != null)
				return device.Level;
			return Level.Beautiful;
		}

		private void SetQuality(Level level)
		{
			// UpdateQuality replaces Auto with the detected level before calling this.
			QualitySettings.SetQualityLevel((int)level);
		}
	}
}
