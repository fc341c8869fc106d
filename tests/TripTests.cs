using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class TripTests : ServerTest
{
	/// <summary>Drives west through the HRBT West zone at about 30 mph, a fix every ten seconds.</summary>
	static void Drive(string priority)
	{
		Write("datapipes.txt", "http://datapipe.example/points.php");
		TrafficReporter.dataPriority = priority;
		Scene.Add<GPS>("GPS").ClearLists();
		GPS.lastZone = string.Empty;
		// The position a second before the first fix, which GPS.Start takes as the last one.
		GPS.lastLat = 36.96f;
		GPS.lastLng = -76.25f + 0.00015f;
		for (int i = 0; i < 3; i++)
		{
			Host.SetLocation(36.96f, -76.25f - i * 0.0015f, 1000 + 10 * i);
			Frames(1);
		}
	}

	[Fact]
	public void FixesInHrbtWestPostAReportAndDataPipePoints()
	{
		Drive("MapQuest");

		var report = Assert.Single(server.trafficReports);
		Assert.Equal("HRBTWest", report["location"]);
		Assert.Equal("West", report["heading"]);
		Assert.Equal(GPS.averageSpeed.ToString(), report["speed"]);
		Assert.InRange(GPS.averageSpeed, 28, 32);
		Assert.Equal(Analytics.uniqueID, report["id"]);

		Thread.Sleep(1100);
		Frames(1);
		Assert.Contains(server.dataPipePoints, p => p["tripid"] == Analytics.uniqueID && p["gpsLat"].StartsWith("36.9"));

		Host.Touch(Vector2.zero, Vector2.zero);
		Frames(1);
		Assert.Contains("GUI: Location = HRBTWestPoly Your Speed - ", Host.Screen());
	}

	[Fact]
	public void NativeOffPostsNoReport()
	{
		Drive("NativeOff");

		Assert.Equal("HRBTWest", GPS.lastZone);
		Assert.Empty(server.trafficReports);
	}

	[Fact]
	public void SavedStateIsRestoredWhenTheLastReportIsRecent()
	{
		GPS.lastZone = string.Empty;
		PlayerPrefs.SetString("LastReportTime", System.DateTime.Now.AddMinutes(-1).ToString());
		PlayerPrefs.SetString("LastZone", "MidtownWest");
		PlayerPrefs.SetInt("AverageSpeed", 25);
		PlayerPrefs.SetInt("AverageDirection", 90);
		Input.location.isEnabledByUser = false;
		Scene.Add<GPS>("GPS");
		Frames(3);

		Assert.Equal("MidtownWest", GPS.lastZone);
		Assert.Equal(25, GPS.averageSpeed);
		Assert.Equal(90, GPS.averageDirection);
	}

	[Fact]
	public void HistoricalDataPostsTheSixteenValuesEachQuarterHour()
	{
		TrafficReporter.hrbtWestSpeed = 42;
		TrafficReporter.midtownEastClosed = 1;
		Scene.Add<HistoricalData>("HistoricalData");
		Frames(1);
		Assert.Empty(server.historicalData);

		Frames(1, 900);
		var posted = Assert.Single(server.historicalData);
		Assert.Equal(16, posted.Keys.Count(k => k.EndsWith("Speed") || k.EndsWith("Closed")));
		Assert.Equal("42", posted["hrbtWestSpeed"]);
		Assert.Equal("1", posted["midtownEastClosed"]);
	}
}
