/*
 * Feeds the Android device detector short device and GPU lists with score thresholds, then checks
 * the level it picks and the Levenshtein distance it relies on.
 */
using AndroidDeviceDetection;
using UnityEngine;
using Xunit;

public class QualityTests : World
{
	private AndroidDeviceDetector Detector()
	{
		AndroidDeviceDetector detector = Make("Detector", typeof(AndroidDeviceDetector)).GetComponent<AndroidDeviceDetector>();
		detector.DeviceList = new TextAsset("Samsung GT-I9300,40\nSamsung SM-G900F,70\nHTC One X,35\n");
		detector.GPUList = new TextAsset("Adreno (TM) 330,60\nMali-400 MP,20\n");
		detector.FastThreshold = 10;
		detector.SimpleThreshold = 20;
		detector.GoodThreshold = 30;
		detector.BeautifulThreshold = 50;
		detector.FantasticThreshold = 70;
		return detector;
	}

	[Fact]
	public void DeviceModelIsMatchedByItsModelId()
	{
		SystemInfo.deviceModel = "samsung SM-G900F";

		AndroidDevice device = Detector().Detect();

		Assert.Equal("Samsung SM-G900F", device.Name);
		// The listed score 70 reaches the Fantastic threshold of 70, and the returned name uses
		// the list's spelling.
		Assert.Equal(Quality.Level.Fantastic, device.Level);
	}

	[Fact]
	public void UnknownDeviceFallsBackToItsGpu()
	{
		SystemInfo.deviceModel = "Acme Phone Z";
		SystemInfo.graphicsDeviceName = "Mali-400 MP";

		AndroidDevice device = Detector().Detect();

		Assert.Equal("Acme Phone Z", device.Name);
		// With no device match, the GPU score of 20 meets the Simple threshold but not Good at 30.
		Assert.Equal(Quality.Level.Simple, device.Level);
	}

	[Fact]
	public void LevenshteinIsAPercentageOfTheLongerString()
	{
		Assert.Equal(0, Levenshtein.Distance("abcd", "abcd"));
		// One changed character out of four gives 25.
		Assert.Equal(25, Levenshtein.Distance("abcd", "abce"));
	}
}
