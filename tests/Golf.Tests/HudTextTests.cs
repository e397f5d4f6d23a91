/*
 * Checks HUD text formatting: the countdown as minutes and two-digit seconds, and the score padded
 * to four digits with grey zeros in colour tags.
 */
using Valtatro.Golf.GUI.HUD;
using Xunit;

public class HudTextTests
{
	[Fact]
	public void CountdownShowsMinutesAndSeconds()
	{
		Root root = new Root(null);
		root.TMinusTweened = 125;

		Assert.Equal("2:05", root.TMinusText);
	}

	[Fact]
	public void ScoreIsPaddedWithGreyZerosToFourDigits()
	{
		Root root = new Root(null);
		root.ScoreTweened = 42;

		Assert.Equal("[606060]00[FFFFFF]42", root.ScoreFormatted);

		root.ScoreTweened = 12345;

		Assert.Equal("[FFFFFF]12345", root.ScoreFormatted);
	}
}
