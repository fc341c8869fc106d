using UnityEngine;
using Xunit;

/// <summary>The scene as the app starts it: the traffic map, navigation, the sponsor banner and the web image.</summary>
public class AppTests : ServerTest
{
	[Fact]
	public void TrafficMapShowsEachPassAndRefreshes()
	{
		// useMapQuest=1 makes UseMapQuest.php answer 1 instead of its default 0.
		Write("settings.txt", "useMapQuest=1");
		// Type 3 is the server's third filter, congestion, so this incident is served only when
		// the app's query names that filter and its bounding box holds 36.9, -76.44.
		Write("incidents.json", "{\"incidents\":[{\"type\":3,\"severity\":2,\"lat\":36.9,\"lng\":-76.44,"
			+ "\"shortDesc\":\"Slow traffic\",\"parameterizedDescription\":{\"direction\":\"NB\"}}]}");
		Scene scene = StartScene();
		// Frames default to 0.1 s each, so eight frames advance time by 0.8 s.
		Frames(8);
		Assert.Equal("Slow traffic", scene.traffic.labels[3].text);
		Assert.Equal("medium(1x1)", scene.traffic.meters[3].sprite.name);
		Assert.Equal("none(1x1)", scene.traffic.meters[1].sprite.name);

		// The closure window spans the current time, so GetScheduledClosures answers HRBTWest from
		// the next request on.
		Write("closures.txt", "HRBTWest|2000-01-01 00:00|2100-01-01 00:00");
		// One frame as long as refreshSeconds moves time forward by that whole interval at once.
		Frames(1, scene.traffic.refreshSeconds);
		Frames(8);
		Assert.Contains("HRBTWestLabel: \"HRBT W/B CLOSED\"", Host.Screen());
		Assert.Equal("stopped(1x1)", scene.traffic.meters[1].sprite.name);
	}

	[Fact]
	public void ButtonsSwitchPanelsAndQuitQuits()
	{
		Scene scene = StartScene();
		Assert.True(scene.ui.TrafficUI.activeSelf);
		Assert.False(scene.ui.MenuUI.activeSelf || scene.ui.EventsUI.activeSelf);

		Click("QuestionMark");
		Assert.True(scene.ui.MenuUI.activeSelf && scene.ui.MenuSprites.activeSelf);
		Assert.False(scene.ui.TrafficUI.activeSelf);
		Click("RegisterMenu");
		Click("NextInfo");
		Assert.True(scene.ui.EventsUI.activeSelf);
		Assert.False(scene.ui.InfoUI.activeSelf);
		Click("BackEvents");
		Click("SocialMenu");
		Click("NextSocial");
		Assert.True(scene.ui.BonusUI.activeSelf);
		Click("NextBonus");
		Assert.True(scene.ui.TrafficUI.activeSelf);
		Assert.False(scene.ui.BonusUI.activeSelf || scene.ui.MenuUI.activeSelf);

		Host.Tap(GameObject.Find("HelpSprite"));
		Frames(1);
		Assert.True(scene.ui.MenuUI.activeSelf);
		Assert.False(Host.quit);
		Click("Quit");
		Assert.True(Host.quit);
	}

	[Fact]
	public void SponsorShowsItsImageAndFollowsTaps()
	{
		// The server hands sponsor lines out in turn by a counter, so with two lines successive
		// requests alternate between the Tires and Tires app entries.
		Write("sponsors.txt", "http://www.sponsor-api.example/day.png|http://www.sponsor-api.example/night.png|https://tires.example/|Tires",
			"http://www.sponsor-api.example/day.png|http://www.sponsor-api.example/night.png|market://details?id=tires|Tires app");
		WriteImage("day.png");
		WriteImage("night.png");
		Scene.Add<NetConnection>("NetConnection");
		Sponsor sponsor = Scene.Add<SpriteRenderer>("Sponsor").gameObject.AddComponent<Sponsor>();
		sponsor.click = true;
		Frames(3);
		// Width 3 is the width of the image WriteImage stores, as the web image test also asserts.
		Assert.Equal(3, sponsor.GetComponent<SpriteRenderer>().sprite.texture.width);

		Host.Tap(sponsor.gameObject);
		// Clicks are counted per sponsor name, the fourth field of the line that was served.
		Assert.Equal(1, server.sponsorClicks["Tires"]);
		Assert.Contains("Opened: https://tires.example/", Host.Screen());

		// While offline every WWW fails before a request is sent, so the server's sponsor counter
		// stays where it was until reachability returns.
		Host.SetReachability(NetworkReachability.NotReachable);
		Frames(3);
		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Frames(3);
		Host.Tap(sponsor.gameObject);
		Assert.Equal(1, server.sponsorClicks["Tires app"]);
		Assert.DoesNotContain("market:", Host.Screen());
	}

	[Fact]
	public void DoitButtonLoadsTheWebImage()
	{
		// Unmatched GET paths are served as files from the data folder, so the app's request for
		// this path gets the test image whatever host it names.
		WriteImage("ec_metros/ourcams/fridays.jpg");
		WebImageTest webImage = Scene.Add<WebImageTest>("Webcam");
		webImage.gameObject.AddComponent<GUITexture>();
		Frames(1);
		Host.ClickGUI("doit");
		Frames(3);

		Texture texture = webImage.GetComponent<GUITexture>().texture;
		Assert.Equal(3, texture.width);
		Assert.Equal(2, texture.height);
	}
}
