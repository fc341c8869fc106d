using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class TripTests : ServerTest
{
	/// <summary>
	/// Drives through the HRBT West zone, a fix every ten seconds, each these degrees north and east
	/// of the one before (by default west at about 30 mph), every second fix a zigzag further east.
	/// </summary>
	static void Drive(string priority, float north = 0, float east = -0.0015f, float zigzag = 0)
	{
		Write("datapipes.txt", "http://datapipe.example/points.php");
		TrafficReporter.dataPriority = priority;
		Scene.Add<GPS>("GPS").ClearLists();
		GPS.lastZone = string.Empty;
		// The position a second before the first fix, which GPS.Start takes as the last one.
		GPS.lastLat = 36.96f - north / 10;
		GPS.lastLng = -76.25f - east / 10;
		for (int i = 0; i < 3; i++)
		{
			Host.SetLocation(36.96f + i * north, -76.25f + i * east + i % 2 * zigzag, 1000 + 10 * i);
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
	public void ZigzagAcrossDueNorthReportsNorth()
	{
		// Bearings of 0, about 7 and about 353 degrees, whose plain mean would be East.
		Drive("MapQuest", 0.0015f, 0, 0.0002f);

		Assert.Equal("North", Assert.Single(server.trafficReports)["heading"]);
	}

	/// <summary>Runs a GPS while no data pipe is listed, which empties the app's list of pipes, then starts afresh.</summary>
	static void NoDataPipes()
	{
		Host.SetLocation(36.96f, -76.25f, 1000);
		Scene.Add<GPS>("GPS");
		Frames(2);
		Host.Reset();
		Write("datapipes.txt", "http://datapipe.example/points.php");
	}

	[Fact]
	public void DataPipesAreFetchedAgainAfterAFailedCount()
	{
		NoDataPipes();
		Host.SetReachability(NetworkReachability.NotReachable);
		Host.SetLocation(36.96f, -76.25f, 1000);
		Scene.Add<GPS>("GPS");
		Frames(2);

		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Thread.Sleep(1100);
		Frames(3);
		Thread.Sleep(1100);
		Frames(1);
		Assert.NotEmpty(server.dataPipePoints);
	}

	[Fact]
	public void DataPipesAreFetchedOnceWhenTheLocationStartsLate()
	{
		NoDataPipes();
		Scene.Add<GPS>("GPS");
		Frames(1);
		Thread.Sleep(1100);
		Host.SetLocation(36.96f, -76.25f, 1000);
		Frames(3, 1);
		Thread.Sleep(1100);
		Frames(1);
		// One point a second, not one for each of two fetches of the same pipe.
		Assert.NotEmpty(server.dataPipePoints);
		Assert.Equal(server.dataPipePoints.Count, server.dataPipePoints.Select(p => p["timestamp"]).Distinct().Count());
	}

	[Fact]
	public void NativeOffPostsNoReport()
	{
		Drive("NativeOff");

		Assert.Equal("HRBTWest", GPS.lastZone);
		Assert.Empty(server.trafficReports);
	}

	static void StartWithSavedState(int minutesSinceReport)
	{
		GPS.lastZone = string.Empty;
		PlayerPrefs.SetString("LastReportTime", System.DateTime.Now.AddMinutes(-minutesSinceReport).ToString());
		PlayerPrefs.SetString("LastZone", "MidtownWest");
		PlayerPrefs.SetInt("AverageSpeed", 25);
		PlayerPrefs.SetInt("AverageDirection", 90);
		Input.location.isEnabledByUser = false;
		Scene.Add<GPS>("GPS");
		Frames(3);
	}

	[Fact]
	public void SavedStateIsRestoredOnlyWhenTheLastReportIsRecent()
	{
		StartWithSavedState(61);
		Assert.Equal(string.Empty, GPS.lastZone);

		Host.Reset();
		StartWithSavedState(1);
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
