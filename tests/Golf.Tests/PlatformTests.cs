/*
 * Checks small platform components on their own: objects are built with Make inside Engine.Build,
 * configured, and then stepped so their start logic runs. The tests pick a case by setting
 * Application.platform, Input, SystemInfo and QualitySettings directly. The screenshot test
 * changes the working directory and the console output and puts both back before it ends.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlatformTests : World
{
	[Fact]
	public void TheBackButtonCountsOnAndroidOncePerHalfSecond()
	{
		Engine.Step(1);
		Input.PressKey("escape");
		// The first read reports the press and the immediate second read does not, so each press
		// counts once.
		Assert.True(AndroidBackButton.Pressed);
		Assert.False(AndroidBackButton.Pressed);
		// Waiting 0.6 seconds moves past the half-second window, so the refusal that follows comes
		// from the iPhone platform and not from timing.
		Engine.Step(0.6f);

		Application.platform = RuntimePlatform.IPhonePlayer;
		Input.PressKey("escape");
		Assert.False(AndroidBackButton.Pressed);
	}

	[Fact]
	public void PlatformAndStartComponentsHideTheirObject()
	{
		GameObject ios = null;
		GameObject android = null;
		GameObject disabled = null;
		Engine.Build(() =>
		{
			// With the platform left as set, only the Android object stays active after the step,
			// so these tests run as Android.
			ios = Make("Ios", typeof(PlatformSpecific));
			ios.GetComponent<PlatformSpecific>().Platform = RuntimePlatform.IPhonePlayer;
			android = Make("Android", typeof(PlatformSpecific));
			android.GetComponent<PlatformSpecific>().Platform = RuntimePlatform.Android;
			disabled = Make("Disabled", typeof(DisabledOnStart));
		});
		// DisabledOnStart acts only once the engine steps, so its object is still active right
		// after building.
		Assert.True(disabled.activeSelf);
		Engine.Step(0.03f);

		Assert.False(ios.activeSelf);
		Assert.True(android.activeSelf);
		Assert.False(disabled.activeSelf);
	}

	[Fact]
	public void InGameObjectsShowOnlyWhileTheLevelIsPlayed()
	{
		Load("Level1");
		GameObject shown = Make("InGame", typeof(ActiveInGame));
		Engine.Step(0.03f);
		Assert.False(shown.activeSelf);

		// The object appears as soon as the game starts, without a step, and hides one step after
		// completion.
		Find<GameManager>().StartGame();
		Assert.True(shown.activeSelf);

		Find<GameManager>().Complete();
		Engine.Step(0.03f);
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void QualityComponentsFollowTheQualityLevel()
	{
		// At the Fastest level the components set 30 frames per second and shader LOD 100, hide
		// the threshold object, stop the particles and disable their renderer.
		QualitySettings.SetQualityLevel((int)Quality.Level.Fastest);
		GameObject threshold = null;
		ParticleSystem particles = null;
		Engine.Build(() =>
		{
			Make("Framerate", typeof(FramerateQuality), typeof(ShaderQuality));
			threshold = Make("Threshold", typeof(QualityThreshold));
			particles = Make("Particles", typeof(ParticleSystem), typeof(MeshRenderer), typeof(ParticleQualityThreshold)).GetComponent<ParticleSystem>();
		});
		Engine.Step(0.03f);

		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(100, Shader.globalMaximumLOD);
		Assert.False(threshold.activeSelf);
		Assert.False(particles.isPlaying);
		Assert.False(particles.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void TheQualityManagerAppliesTheDetectedOrChosenLevel()
	{
		SystemInfo.deviceModel = "samsung SM-G900F";
		Load("Preloader");
		Quality.QualityManager quality = Find<Quality.QualityManager>();

		// The preloader's quality manager rates this model Beautiful and applies that level at
		// once.
		Assert.Equal(Quality.Level.Beautiful, quality.DetectedQuality);
		Assert.Equal((int)Quality.Level.Beautiful, QualitySettings.GetQualityLevel());

		// Toggling the specified quality overrides the detected level; here it moves to level 0,
		// named Very Low.
		quality.ToggleSpecifiedQuality();
		Assert.Equal("Very Low", quality.SpecifiedQualityName);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		// Puts a generic model back so later tests do not inherit the Samsung one.
		SystemInfo.deviceModel = "Generic Android Phone";
	}

	[Fact]
	public void OrientationComponentsFollowTheDevice()
	{
		Camera camera = null;
		GameObject target = null;
		GameObject ui = null;
		GameObject scaled = null;
		Engine.Build(() =>
		{
			Make("Orientation", typeof(ScreenOrientationController));
			camera = Make("Camera", typeof(Camera), typeof(ScreenOrientationFov)).GetComponent<Camera>();
			camera.GetComponent<ScreenOrientationFov>().PortraitFov = 70;
			camera.GetComponent<ScreenOrientationFov>().LandscapeFov = 50;
			target = Make("Target");
			GameObject portraitSpot = Make("PortraitSpot");
			portraitSpot.transform.position = new Vector3(1, 2, 3);
			ui = Make("UI", typeof(UIRoot), typeof(ScreenOrientationUIRoot), typeof(UIAnchor), typeof(ScreenOrientationAnchor),
				typeof(ScreenOrientationActive), typeof(ScreenOrientationTransform));
			scaled = Make("Scaled", typeof(ScreenOrientationPosition), typeof(ScreenOrientationScale));
			ui.GetComponent<ScreenOrientationActive>().Target = target;
			ui.GetComponent<ScreenOrientationActive>().PortraitActive = false;
			ui.GetComponent<ScreenOrientationAnchor>().PortraitSide = UIAnchor.Side.Top;
			scaled.GetComponent<ScreenOrientationPosition>().PortraitPosition = Vector3.one;
			scaled.GetComponent<ScreenOrientationScale>().PortraitScale = Vector3.one * 2;
			ui.GetComponent<ScreenOrientationTransform>().PortraitTransform = portraitSpot.transform;
			ui.GetComponent<ScreenOrientationTransform>().LandscapeTransform = portraitSpot.transform;
		});
		// Built in landscape, the camera gets field of view 50 and the UI root height 768.
		Assert.Equal(50, camera.fov);
		Assert.Equal(768, ui.GetComponent<UIRoot>().manualHeight);

		Input.deviceOrientation = DeviceOrientation.Portrait;
		// Two steps pass before the portrait values are checked.
		Engine.Step(0.03f);
		Engine.Step(0.03f);

		Assert.True(Screen.height > Screen.width);
		Assert.Equal(70, camera.fov);
		// In portrait the root uses height 1300, the anchor moves to the top, the target is hidden
		// because PortraitActive is false, and position, scale and transform take their portrait
		// values.
		Assert.Equal(1300, ui.GetComponent<UIRoot>().manualHeight);
		Assert.Equal(UIAnchor.Side.Top, ui.GetComponent<UIAnchor>().side);
		Assert.False(target.activeSelf);
		Assert.Equal(Vector3.one * 2, scaled.transform.localScale);
		Assert.Equal(Vector3.one, scaled.transform.localPosition);
		Assert.Equal(new Vector3(1, 2, 3), ui.transform.position);
		// Back in landscape, 1.5 seconds are run before the screen is wider than tall again.
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		Engine.Run(1.5f);
		Assert.True(Screen.width > Screen.height);
	}

	[Fact]
	public void F9WritesAScreenshotAndResourcesAreListed()
	{
		string folder = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(DataFolder);
		// The screenshots are looked for in DataFolder, so the working directory is moved there
		// for the key presses and restored in finally even when an assertion fails.
		Directory.SetCurrentDirectory(DataFolder);
		try
		{
			Make("Screenshot", typeof(TakeScreenshot));
			// Each F9 press, one step apart, writes the next numbered file: screenshot1 and then
			// screenshot2.
			Input.PressKey("f9");
			Engine.Step(0.03f);
			Input.PressKey("f9");
			Engine.Step(0.03f);

			Assert.True(File.Exists(Path.Combine(DataFolder, "screenshot1.png")));
			Assert.True(File.Exists(Path.Combine(DataFolder, "screenshot2.png")));
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}

		StringWriter output = new StringWriter();
		TextWriter console = System.Console.Out;
		// Console output is captured so the listing written by ListByType can be searched; the
		// console is restored before asserting.
		System.Console.SetOut(output);
		Make("Listed", typeof(AudioSource));
		ResourceUtil.ListByType(typeof(AudioSource));
		System.Console.SetOut(console);
		Assert.Contains("Listed", output.ToString());
	}
}
