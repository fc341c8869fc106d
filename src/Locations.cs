using UnityEngine;

/// <summary>
/// The eight tunnel zones, each outlined by the four corners of its TrafficReporter rect, in the
/// space that GPS.Scale(center, point, GPS.scalar) gives. center is the middle of the MapQuest
/// bounding box.
/// </summary>
public static class Locations {
	public static Vector2 center = new Vector2(-76.2861005f, 36.8459545f);

	public static PolygonCollider2D hrbtWest = Zone("HRBTWest", TrafficReporter.rectHamptonRoadsBridgeTunnelWest);
	public static PolygonCollider2D hrbtEast = Zone("HRBTEast", TrafficReporter.rectHamptonRoadsBridgeTunnelEast);
	public static PolygonCollider2D mmWest = Zone("MMWest", TrafficReporter.rectMonitorMerrimacTunnelWest);
	public static PolygonCollider2D mmEast = Zone("MMEast", TrafficReporter.rectMonitorMerrimacTunnelEast);
	public static PolygonCollider2D downtownWest = Zone("DowntownWest", TrafficReporter.rectDowntownTunnelWest);
	public static PolygonCollider2D downtownEast = Zone("DowntownEast", TrafficReporter.rectDowntownTunnelEast);
	public static PolygonCollider2D midtownWest = Zone("MidtownWest", TrafficReporter.rectMidtownTunnelWest);
	public static PolygonCollider2D midtownEast = Zone("MidtownEast", TrafficReporter.rectMidtownTunnelEast);

	static PolygonCollider2D Zone(string name, Rect rect) {
		PolygonCollider2D zone = new GameObject(name).AddComponent<PolygonCollider2D>();
		zone.points = new Vector2[] {
			GPS.Scale(center, new Vector2(rect.xMin, rect.yMin), GPS.scalar),
			GPS.Scale(center, new Vector2(rect.xMax, rect.yMin), GPS.scalar),
			GPS.Scale(center, new Vector2(rect.xMax, rect.yMax), GPS.scalar),
			GPS.Scale(center, new Vector2(rect.xMin, rect.yMax), GPS.scalar)
		};
		return zone;
	}
}
