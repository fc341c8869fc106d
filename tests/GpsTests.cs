/*
 * Checks the GPS helpers that need no scene: compass bands from a bearing, speed and bearing from
 * two fixes, and the zone shapes hit by a scaled coordinate.
 */
using UnityEngine;
using Xunit;

public class GpsRuleTests : EngineTest
{
	[Fact]
	public void HeadingStringHasFourBands()
	{
		Assert.Equal("North", GPS.HeadingString(10));
		Assert.Equal("East", GPS.HeadingString(90));
		Assert.Equal("South", GPS.HeadingString(180));
		Assert.Equal("West", GPS.HeadingString(270));
		// 45 degrees sits on the edge between two bands, and the test expects East, so moving a
		// band boundary shows up here.
		Assert.Equal("East", GPS.HeadingString(45));
	}

	[Fact]
	public void SpeedAndDirectionComeFromTwoFixes()
	{
		// One minute of latitude is one nautical mile: 1.852 km due north in 60 seconds.
		System.DateTime start = new System.DateTime(2026, 1, 1, 12, 0, 0);
		// The later time comes first in the call. The trip is 1.852 km in 60 s, which is 111.12
		// km/h, and the test expects exactly 111, so the result is in whole kilometres per hour.
		Assert.Equal(111, GPS.GetSpeed(36.95, -76.3, 36.95 + 1.0 / 60, -76.3, start.AddSeconds(60), start));
		Assert.Equal(0, GPS.GetDirection(36.95, -76.3, 36.96, -76.3));
		// A change in longitude alone, toward more negative (west), gives a bearing of 270.
		Assert.Equal(270, GPS.GetDirection(36.95, -76.3, 36.95, -76.31));
	}

	[Fact]
	public void PointInHrbtWestRectHitsOnlyThatZone()
	{
		// The Vector2 is (longitude, latitude), scaled about Locations.center into the same space
		// the zone shapes use.
		Vector2 point = GPS.Scale(Locations.center, new Vector2(-76.28f, 36.96f), GPS.scalar);
		Assert.True(Locations.hrbtWest.OverlapPoint(point));
		// Each of the other seven zones is checked, so overlapping shapes would fail here.
		Assert.False(Locations.hrbtEast.OverlapPoint(point) || Locations.mmWest.OverlapPoint(point) || Locations.mmEast.OverlapPoint(point)
			|| Locations.downtownWest.OverlapPoint(point) || Locations.downtownEast.OverlapPoint(point)
			|| Locations.midtownWest.OverlapPoint(point) || Locations.midtownEast.OverlapPoint(point));
	}
}
