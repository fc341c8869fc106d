/*
 * Checks the day and night rule in TimeCalc and the components that react to it each frame.
 * DayNightText changes a label's colour, and the display components show or hide a panel and its
 * children based on player prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThemeTests : EngineTest
{
	[Fact]
	public void NightTimeFollowsTheHourInEachMonthBand()
	{
		// Hours 2 and 12 are night and day under the default month bands.
		LocalHour(2);
		Assert.True(TimeCalc.NightTime());
		LocalHour(12);
		Assert.False(TimeCalc.NightTime());

		// At 19:00 the October-March band is night, the April-September band is day.
		LocalHour(19);
		TimeCalc.daylightSavingsStartMonth = 1;
		Assert.True(TimeCalc.NightTime());
		TimeCalc.daylightSavingsStartMonth = 13;
		TimeCalc.daylightSavingsEndMonth = 0;
		Assert.False(TimeCalc.NightTime());
		// The month fields are static, so the defaults are restored for later tests.
		TimeCalc.daylightSavingsStartMonth = 10;
		TimeCalc.daylightSavingsEndMonth = 3;
	}

	[Fact]
	public void DayNightTextSwitchesColourAndBack()
	{
		Text text = Scene.Add<Text>("Label");
		DayNightText dayNight = text.gameObject.AddComponent<DayNightText>();
		LocalHour(2);
		// One frame lets the component apply the colour after the hour changes.
		Frames(1);
		Assert.Equal(dayNight.nightColor, text.color);
		LocalHour(12);
		Frames(1);
		Assert.Equal(dayNight.dayColor, text.color);
	}

	[Fact]
	public void RegisteredPanelShowsOnlyForAValidEmail()
	{
		Image panel = Scene.Add<Image>("Registered");
		// Show means the panel appears only when the saved email is valid. The second address has
		// no @, so the panel is hidden.
		panel.gameObject.AddComponent<DisplayIfRegistered>().display = Display.Show;
		GameObject child = Scene.Add<Text>("Thanks", panel.gameObject).gameObject;

		PlayerPrefs.SetString("email", "driver@example.com");
		Frames(1);
		Assert.True(panel.enabled && child.activeSelf);

		PlayerPrefs.SetString("email", "driver.example.com");
		Frames(1);
		// Hiding turns off the Image and deactivates the child GameObject.
		Assert.False(panel.enabled || child.activeSelf);
	}

	[Fact]
	public void OptOutPanelHidesWhenOptedOut()
	{
		Image panel = Scene.Add<Image>("OptIn");
		// Hide with opt-out means the panel is shown until the opt-out pref is 1.
		panel.gameObject.AddComponent<DisplayIfOptOut>().display = Display.Hide;
		GameObject child = Scene.Add<Text>("Ask", panel.gameObject).gameObject;

		Frames(1);
		Assert.True(panel.enabled && child.activeSelf);

		PlayerPrefs.SetInt("opt-out", 1);
		Frames(1);
		Assert.False(panel.enabled || child.activeSelf);
	}
}
