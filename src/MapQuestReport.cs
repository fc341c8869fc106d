/*
 * Data shapes for a traffic-incident response. A response holds a list of incident reports, and
 * each report has coordinates, type and severity codes, start and end times, delay figures and a
 * nested description split into road, cross-road and location parts. All three classes are marked
 * serializable so that a serializer can fill them from the response.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MapQuestResponse
{
		public List<MapQuestReport> incidents { get; set;}

		public MapQuestResponse ()
		{
		}
}

[Serializable]
public class MapQuestReport
{
		public ParameterizedDescription parameterizedDescription;
		public double lat;
		public double lng;
		public int type;
		public int severity;
		public int eventCode;
		public bool impacting;
		public DateTime startTime;
		public DateTime endTime;
		public string shortDesc;
		public string fullDesc;
		public string iconURL;
		public double distance;
		public double delayFromTypical;
		public double delayFromFreeFlow;
		public List<string> tmcs;
}

[Serializable]
public class ParameterizedDescription
{
		public string crossRoad1;
		public string crossRoad2;
		public string position1;
		public string position2;
		public string direction;
		public string eventText;
		public string roadName;
		public string fromLocation;
		public string toLocation;
}
