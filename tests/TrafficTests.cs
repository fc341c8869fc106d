/*
 * Each test runs one GetTraffic pass over the same incident feed and closure, with different
 * priority settings and driver reports. It then checks the static report text and traffic level
 * that TrafficReporter holds for each tunnel direction.
 */
using UnityEngine;
using Xunit;

public class TrafficTests : ServerTest
{
	/// <summary>
	/// The endpoint drivers' speed reports are posted to.
	/// </summary>
	const string sendReport = "http://www.traffic-reports.example/apiVersioned/3/SendTrafficReport.php";

	/// <summary>
	/// One GetTraffic pass: eastbound HRBT incidents from MapQuest (type 4 is applied after type 3),
	/// drivers' reports and a Midtown closure.
	/// </summary>
	static void Pass(string priority, params string[] zonesAndSpeeds)
	{
		Write("settings.txt", "useMapQuest=1", "priority=" + priority);
		// Type 4, severity 3: its short description becomes "20 mph, A to B" with heavy traffic.
		// Type 3, severity 1 is applied first and gets overwritten.
		Write("incidents.json", "{\"incidents\":[{\"type\":4,\"severity\":3,\"lat\":36.96,\"lng\":-76.28,"
			+ "\"shortDesc\":\"Congestion, avg 20 mph between A and B\",\"parameterizedDescription\":{\"direction\":\"EB\"}},"
			+ "{\"type\":3,\"severity\":1,\"lat\":36.96,\"lng\":-76.28,\"shortDesc\":\"Slow\",\"parameterizedDescription\":{\"direction\":\"EB\"}}]}");
		// The closure window runs from well before today to well after, so Midtown East is closed
		// during the test.
		Write("closures.txt", "MidtownEast|2000-01-01 00:00|2100-01-01 00:00");
		// The arguments come in pairs of zone and speed, each sent as a one-unit driver report.
		for (int i = 0; i < zonesAndSpeeds.Length; i += 2)
			Post(sendReport, "location", zonesAndSpeeds[i], "speed", zonesAndSpeeds[i + 1], "duration", "1");
		// GetTraffic is a coroutine, run here on a fresh NetConnection. Eight frames give the pass
		// time to finish.
		Scene.Add<NetConnection>("Runner").StartCoroutine(TrafficReporter.GetTraffic());
		Frames(8);
	}

	[Fact]
	public void OnePassCombinesMapQuestDriversAndClosures()
	{
		Pass("MapQuest", "HRBTEast", "40", "MMWest", "10");

		// With MapQuest priority the incident text for HRBT East wins over the driver's 40 mph.
		Assert.Equal("20 mph, A to B", TrafficReporter.hamptonRoadsBridgeTunnelReportEast);
		Assert.Equal(TrafficType.heavy, TrafficReporter.hamptonRoadsBridgeTunnelTrafficEast);
		// MM West has no incident, so the driver's 10 mph fills it with two spaces before the
		// name, and the level is heavy.
		Assert.Equal("10mph  MM W/B", TrafficReporter.monitorMerrimacTunnelReportWest);
		Assert.Equal(TrafficType.heavy, TrafficReporter.monitorMerrimacTunnelTrafficWest);
		// A closure gives "CLOSED" and the stopped level.
		Assert.Equal("Midtown E/B CLOSED", TrafficReporter.midtownTunnelReportEast);
		Assert.Equal(TrafficType.stopped, TrafficReporter.midtownTunnelTrafficEast);
	}

	[Fact]
	public void NativePriorityOverwritesAndDowntownHasItsOwnBands()
	{
		Pass("Native", "HRBTEast", "40", "HRBTWest", "32", "DowntownWest", "32");

		// With Native priority the driver's 40 overwrites the MapQuest text and the level drops to
		// light.
		Assert.Equal("40mph  HRBT E/B", TrafficReporter.hamptonRoadsBridgeTunnelReportEast);
		Assert.Equal(TrafficType.light, TrafficReporter.hamptonRoadsBridgeTunnelTrafficEast);
		Assert.Equal("32mph  HRBT W/B", TrafficReporter.hamptonRoadsBridgeTunnelReportWest);
		Assert.Equal(TrafficType.medium, TrafficReporter.hamptonRoadsBridgeTunnelTrafficWest);
		// 32 mph is medium at HRBT but light with empty text at Downtown, so Downtown uses
		// different speed bands.
		Assert.Equal(string.Empty, TrafficReporter.downtownTunnelReportWest);
		Assert.Equal(TrafficType.light, TrafficReporter.downtownTunnelTrafficWest);
	}

	[Fact]
	public void NativeOffIgnoresDriversAverages()
	{
		Pass("NativeOff", "HRBTWest", "10");

		// NativeOff leaves HRBT West empty with no level despite the 10 mph report, while MapQuest
		// data still fills HRBT East.
		Assert.Equal(string.Empty, TrafficReporter.hamptonRoadsBridgeTunnelReportWest);
		Assert.Equal(TrafficType.none, TrafficReporter.hamptonRoadsBridgeTunnelTrafficWest);
		Assert.Equal("20 mph, A to B", TrafficReporter.hamptonRoadsBridgeTunnelReportEast);
	}
}
