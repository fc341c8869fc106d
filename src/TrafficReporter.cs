/*
 * Gathers traffic conditions for four tunnel crossings, each split into two directions, into
 * static fields that hold a congestion level and a short report string per direction. GetTraffic
 * is a coroutine that runs its stages in a fixed order: ping both servers, clear old values,
 * optionally read incidents from the MapQuest traffic service, then read averaged tunnel
 * statistics from the app server, then apply scheduled closures. Each later stage may overwrite
 * what an earlier one wrote, so closures win over everything and native statistics can override or
 * fill gaps in MapQuest results. Server-supplied settings parsed along the way decide how the
 * native data is weighed against MapQuest data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LitJson;
using DynamicTextManager;

/// <summary>
/// All state is static, so every run of GetTraffic writes into the same fields, and a value
/// survives until a later run overwrites or clears it.
/// </summary>
public static class TrafficReporter {
	/// <summary>
	/// Congestion level per tunnel and direction; for the Monitor Merrimac pair, "East" holds
	/// southbound data and "West" holds northbound data.
	/// </summary>
	public static TrafficType hamptonRoadsBridgeTunnelTrafficEast;
	public static TrafficType hamptonRoadsBridgeTunnelTrafficWest;
	public static TrafficType monitorMerrimacTunnelTrafficEast;
	public static TrafficType monitorMerrimacTunnelTrafficWest;	
	public static TrafficType downtownTunnelTrafficEast;
	public static TrafficType downtownTunnelTrafficWest;	
	public static TrafficType midtownTunnelTrafficEast;
	public static TrafficType midtownTunnelTrafficWest;

	/// <summary>
	/// Whole-number average speeds, written only when native statistics are applied to that
	/// direction; a MapQuest result never changes them.
	/// </summary>
	public static int hrbtEastSpeed;
	public static int hrbtWestSpeed;
	public static int mmEastSpeed;
	public static int mmWestSpeed;
	public static int downtownEastSpeed;
	public static int downtownWestSpeed;
	public static int midtownEastSpeed;
	public static int midtownWestSpeed;
	/// <summary>
	/// Closure flags, set to 1 when the scheduled-closure list names that tunnel direction.
	/// </summary>
	public static int hrbtEastClosed;
	public static int hrbtWestClosed;
	public static int mmEastClosed;
	public static int mmWestClosed;
	public static int downtownEastClosed;
	public static int downtownWestClosed;
	public static int midtownEastClosed;
	public static int midtownWestClosed;

	/// <summary>
	/// Longitude/latitude boxes built as MinMaxRect(minLng, minLat, maxLng, maxLat), so x is
	/// longitude and y is latitude, the same layout as the incident vector built further down; a
	/// raw incident position inside a box counts as that tunnel.
	/// </summary>
	public static Rect rectHamptonRoadsBridgeTunnelEast = Rect.MinMaxRect(-76.38395f, 37.00038f,-76.315285f, 37.055202f);
	public static Rect rectHamptonRoadsBridgeTunnelWest = Rect.MinMaxRect(-76.31648f,36.93551f, -76.24782f, 36.990376f);
	public static Rect rectMonitorMerrimacTunnelEast = Rect.MinMaxRect(-76.45188f, 36.949265f, -76.38322f, 37.00412f);
	public static Rect rectMonitorMerrimacTunnelWest = Rect.MinMaxRect(-76.46854f, 36.87048f, -76.39987f, 36.92539f);
	public static Rect rectDowntownTunnelEast = Rect.MinMaxRect(-76.308334f, 36.824905f, -76.29117f, 36.838646f);
	public static Rect rectDowntownTunnelWest = Rect.MinMaxRect(-76.29374f, 36.831535f, -76.27657f, 36.845276f);
	public static Rect rectMidtownTunnelEast = Rect.MinMaxRect(-76.34807f, 36.837994f, -76.313736f, 36.865463f);
	public static Rect rectMidtownTunnelWest = Rect.MinMaxRect(-76.31494f, 36.856056f, -76.297775f, 36.86979f);

	/// <summary>
	/// App-server endpoints: the first returns "1" when MapQuest should be used, the second returns
	/// tunnel statistics as newline-separated text, the third returns the names of closed tunnel
	/// directions one per line.
	/// </summary>
	public static string urlUseMapQuest = "http://www.roadreports.example/apiVersioned/3/UseMapQuest.php";
	public static string urlGetNativeTunnelTraffic = "http://www.roadreports.example/apiVersioned/3/GetTrafficReports.php";
	public static string urlGetScheduledClosures = "http://www.roadreports.example/apiVersioned/3/GetScheduledClosures.php";
	/// <summary>
	/// MapQuest incidents query limited to a box around the area, asking for construction,
	/// incident, event and congestion entries as JSON; the key query parameter must be filled in
	/// for the request to work.
	/// </summary>
	public static string urlHamptonRoadsTunnels = "http://www.mapquestapi.com/traffic/v2/incidents?key=YOUR_MAPQUEST_KEY&boundingBox=37.065749,-76.560759,36.626160,-76.011442&filters=construction,incidents,event,congestion&inFormat=kvp&outFormat=json";
	
	/// <summary>
	/// Text shown for each tunnel direction; an empty string means there is no report, and the
	/// native stage treats empty as "MapQuest had nothing here".
	/// </summary>
	public static string hamptonRoadsBridgeTunnelReportEast = string.Empty;
	public static string hamptonRoadsBridgeTunnelReportWest = string.Empty;
	public static string monitorMerrimacTunnelReportEast = string.Empty;
	public static string monitorMerrimacTunnelReportWest = string.Empty;
	public static string downtownTunnelReportEast = string.Empty;
	public static string downtownTunnelReportWest = string.Empty;
	public static string midtownTunnelReportEast = string.Empty;
	public static string midtownTunnelReportWest = string.Empty;

	public static string dataPriority = string.Empty;
	/// <summary>
	/// A direction's native statistics are used only when its sample count is strictly greater than
	/// this value, e.g. 3 requires at least 4 samples.
	/// </summary>
	public static int numReportsRequired = 0;
	public static int trafficReportTimeout = 2;
	public static int displayDuration = 0;

	private static Dictionary<string, int> reportCounts;

	/// <summary>
	/// Coroutine: each yield return waits until that request finishes before the next step runs, so
	/// the stages always run in order and later stages can overwrite earlier results.
	/// </summary>
	public static IEnumerator GetTraffic(){
		WWW www1;
		WWW www2;
		WWW www3;

		www1 = null;
		www2 = null;
		www3 = null;

		// ping MapQuest
		www2 = new WWW("http://www.mapquestapi.com");
		// Reachability check only; the result is used just to decide whether to clear old values.
		yield return www2;
			
		// ping the native app server
		www3 = new WWW("http://www.roadreports.example");
		yield return www3;
		
		// Clears every level and report if at least one of the two pings succeeded, so stale
		// results don't carry over; if both fail, the previous run's values stay in place.
		if(www2.error == null || www3.error == null){
			hamptonRoadsBridgeTunnelTrafficWest = TrafficType.none;
			hamptonRoadsBridgeTunnelReportWest = string.Empty;
			hamptonRoadsBridgeTunnelTrafficEast = TrafficType.none;
			hamptonRoadsBridgeTunnelReportEast = string.Empty;
			monitorMerrimacTunnelTrafficWest = TrafficType.none;
			monitorMerrimacTunnelReportWest = string.Empty;
			monitorMerrimacTunnelTrafficEast = TrafficType.none;
			monitorMerrimacTunnelReportEast = string.Empty;
			downtownTunnelTrafficWest = TrafficType.none;
			downtownTunnelReportWest = string.Empty;
			downtownTunnelTrafficEast = TrafficType.none;
			downtownTunnelReportEast = string.Empty;
			midtownTunnelTrafficWest = TrafficType.none;
			midtownTunnelReportWest = string.Empty;
			midtownTunnelTrafficEast = TrafficType.none;
			midtownTunnelReportEast = string.Empty;
		}

		// Upper bound on MapQuest report length, in characters.
		int max = 50;
		bool mapQuestError = false;	
		
		// The server's answer decides whether the MapQuest stage runs at all; only the exact text
		// "1" turns it on.
		www1 = new WWW(urlUseMapQuest);
		yield return www1;
					
		if(www1.text == "1"){
			Debug.Log("Using MapQuest!");
			
			// make sure we have a correct url for hampton roads
			www1 = new WWW(urlHamptonRoadsTunnels);
			// Fetches the incidents inside the bounding box given in the URL.
			yield return www1;
			
			if(www1.error == null){
				// convert the retrieved json data into our mapquest reponse class
				MapQuestResponse response = JsonMapper.ToObject<MapQuestResponse>(www1.text);

				// if we get a response, we are ready to parse the mapquest response
				if(response.incidents.Count > 0){
					// first order all of the incidents by their types: Construction, Message/Event, Incident then Non-Incident
					response.incidents = response.incidents.OrderBy(o => o.type).ToList();
					
					// iterate through all currently reported traffic incidences
					foreach(MapQuestReport mqReport in response.incidents){	
						// define a string that we will use, so as not to overwrite any pre-exisitng data
						string report = string.Empty;
						
						// define a vector for adding the reports
						Vector2 v = Vector2.zero;

						// retrieve a short description of the incident
						report = mqReport.shortDesc; 
						
						// define TrafficType, as we will use it for generating the traffic spites
						TrafficType tt = TrafficType.none;							
					
						// Grade the traffic based on construction, message/event types and which ever incidences have a grade of 4
						if(mqReport.type == 3 || mqReport.type == 4 || mqReport.severity == 4){
							// since severity is the only grade that really adds value, we use it over the incident type
							switch(mqReport.severity){
								// Severity 0 to 4 maps onto none, light, medium, heavy and
								// stopped; a severity outside that range leaves the level at none.
								case 0:
									tt = TrafficType.none;
									break;
								case 1:
									tt = TrafficType.light;
									break;
								case 2:
									tt = TrafficType.medium;
									break;
								case 3:
									tt = TrafficType.heavy;
									break;
								case 4:			
									tt = TrafficType.stopped;
									break;
							}
							
							// create a vector from the longitude and lattitude given in the incident
							v = new Vector2((float)mqReport.lng, (float)mqReport.lat);
							
							// edit the report for a few edge cases, as mapquest can return dirty data
							report = report.Replace("Congestion, avg ", string.Empty);
							report = report.Replace(" between ", ", ");
							report = report.Replace(" and ", " to ");
							
							// check to see if the tunnel is within our traffic reporting radii
							bool overlapsHRBT = (Locations.hrbtWest.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar))) || (Locations.hrbtEast.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar)))
													|| (TrafficReporter.rectHamptonRoadsBridgeTunnelEast.Contains(v) || TrafficReporter.rectHamptonRoadsBridgeTunnelWest.Contains(v));
							bool overlapsMM = (Locations.mmWest.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar))) || (Locations.mmEast.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar)))
													|| (rectMonitorMerrimacTunnelEast.Contains(v) || rectMonitorMerrimacTunnelWest.Contains(v));
							bool overlapsDowntown = (Locations.downtownWest.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar))) || (Locations.downtownEast.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar)))
													|| (rectDowntownTunnelEast.Contains(v) || rectDowntownTunnelWest.Contains(v));
							bool overlapsMidtown = (Locations.midtownWest.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar))) || (Locations.midtownEast.OverlapPoint(GPS.Scale(Locations.center, v, GPS.scalar)))
													|| (rectMidtownTunnelEast.Contains(v) || rectMidtownTunnelWest.Contains(v));
	
							// check to see if the traffic incident is Eastbound or Westbound
							bool eastBound = mqReport.parameterizedDescription.direction == "EB" || mqReport.parameterizedDescription.direction == "E/B" || mqReport.parameterizedDescription.toLocation == "Eastbound" || 
												mqReport.parameterizedDescription.direction == "Both";
							bool westBound = mqReport.parameterizedDescription.direction == "WB" || mqReport.parameterizedDescription.direction == "W/B" || mqReport.parameterizedDescription.toLocation == "Westbound" || 
												mqReport.parameterizedDescription.direction == "Both";
							bool northBound = mqReport.parameterizedDescription.direction == "NB" || mqReport.parameterizedDescription.direction == "N/B" || mqReport.parameterizedDescription.toLocation == "Northbound" || 
												mqReport.parameterizedDescription.direction == "Both";
							bool southBound = mqReport.parameterizedDescription.direction == "SB" || mqReport.parameterizedDescription.direction == "S/B" || mqReport.parameterizedDescription.toLocation == "Southbound" || 
												mqReport.parameterizedDescription.direction == "Both";
							
							// if the traffic incident falls within our locations and the direction of travel is occuring in a direction we are reporting on then update the report strings and traffic levels
							if(overlapsHRBT){
								if(eastBound){
									TrafficReporter.hamptonRoadsBridgeTunnelTrafficEast = tt;
									// Reports longer than max are cut to their first 50
									// characters, e.g. a 70-character description keeps characters
									// 0 to 49.
									TrafficReporter.hamptonRoadsBridgeTunnelReportEast = report.Length <= max ? report : report.Substring(0,max);
									TrafficReporter.hamptonRoadsBridgeTunnelReportEast = TrafficReporter.hamptonRoadsBridgeTunnelReportEast.Length <= max ? TrafficReporter.hamptonRoadsBridgeTunnelReportEast : TrafficReporter.hamptonRoadsBridgeTunnelReportEast.Substring(0,TrafficReporter.hamptonRoadsBridgeTunnelReportEast.LastIndexOf(" "));
								}
								if(westBound){
									TrafficReporter.hamptonRoadsBridgeTunnelTrafficWest = tt;
									TrafficReporter.hamptonRoadsBridgeTunnelReportWest = report.Length <= max ? report : report.Substring(0,max);
									TrafficReporter.hamptonRoadsBridgeTunnelReportWest = TrafficReporter.hamptonRoadsBridgeTunnelReportWest.Length <= max ? TrafficReporter.hamptonRoadsBridgeTunnelReportWest : TrafficReporter.hamptonRoadsBridgeTunnelReportWest.Substring(0,TrafficReporter.hamptonRoadsBridgeTunnelReportWest.LastIndexOf(" "));
								}
							}
							if(overlapsMM){
								// The Monitor Merrimac crossing runs north-south, so southbound
								// incidents fill the "East" fields and northbound ones fill the
								// "West" fields, matching the "MM S/B" and "MM N/B" closure
								// labels.
								if(southBound){
									TrafficReporter.monitorMerrimacTunnelTrafficEast = tt;
									TrafficReporter.monitorMerrimacTunnelReportEast = report.Length <= max ? report : report.Substring(0,max);
									TrafficReporter.monitorMerrimacTunnelReportEast = TrafficReporter.monitorMerrimacTunnelReportEast.Length <= max ? TrafficReporter.monitorMerrimacTunnelReportEast : TrafficReporter.monitorMerrimacTunnelReportEast.Substring(0,TrafficReporter.monitorMerrimacTunnelReportEast.LastIndexOf(" "));

								}
								if(northBound){
									TrafficReporter.monitorMerrimacTunnelTrafficWest = tt;
									TrafficReporter.monitorMerrimacTunnelReportWest = report.Length <= max ? report : report.Substring(0,max);
									TrafficReporter.monitorMerrimacTunnelReportWest = TrafficReporter.monitorMerrimacTunnelReportWest.Length <= max ? TrafficReporter.monitorMerrimacTunnelReportWest : TrafficReporter.monitorMerrimacTunnelReportWest.Substring(0,TrafficReporter.monitorMerrimacTunnelReportWest.LastIndexOf(" "));
								}
							}
							if(overlapsDowntown){
								if(eastBound){
									TrafficReporter.downtownTunnelTrafficEast = tt;
									TrafficReporter.downtownTunnelReportEast = report.Length <= max ? report : report.Substring(0,max);
									TrafficReporter.downtownTunnelReportEast = TrafficReporter.downtownTunnelReportEast.Length <= max ? TrafficReporter.downtownTunnelReportEast : TrafficReporter.downtownTunnelReportEast.Substring(0,TrafficReporter.downtownTunnelReportEast.LastIndexOf(" "));

								}
								if(westBound){
									TrafficReporter.downtownTunnelTrafficWest = tt;
									TrafficReporter.downtownTunnelReportWest = report.Length < max ? report : report.Substring(0,max);
									TrafficReporter.downtownTunnelReportWest = TrafficReporter.downtownTunnelReportWest.Length <= max ? TrafficReporter.downtownTunnelReportWest : TrafficReporter.downtownTunnelReportWest.Substring(0,TrafficReporter.downtownTunnelReportWest.LastIndexOf(" "));

								}
							}
							if(overlapsMidtown){
								if(eastBound){
									TrafficReporter.midtownTunnelTrafficEast = tt;
									TrafficReporter.midtownTunnelReportEast = report.Length < max ? report : report.Substring(0,max);
									TrafficReporter.midtownTunnelReportEast = TrafficReporter.midtownTunnelReportEast.Length <= max ? TrafficReporter.midtownTunnelReportEast : TrafficReporter.midtownTunnelReportEast.Substring(0,TrafficReporter.midtownTunnelReportEast.LastIndexOf(" "));

								}
								if(westBound){
									TrafficReporter.midtownTunnelTrafficWest = tt;
									TrafficReporter.midtownTunnelReportWest = report.Length < max ? report : report.Substring(0,max);
									TrafficReporter.midtownTunnelReportWest = TrafficReporter.midtownTunnelReportWest.Length <= max ? TrafficReporter.midtownTunnelReportWest : TrafficReporter.midtownTunnelReportWest.Substring(0,TrafficReporter.midtownTunnelReportWest.LastIndexOf(" "));

								}
							}
						}
					}
				}
			}
			else{
				mapQuestError = true;
			}
		}
		else{
			Debug.Log("Not using MapQuest!");
		}
				
		// Native statistics are fetched whether or not the MapQuest stage ran or failed.
		www2 = new WWW(urlGetNativeTunnelTraffic);
		yield return www2;

		Debug.Log(www2.text);

		// The server signals an empty data set with this phrase instead of numbers, so the whole
		// native stage is skipped in that case.
		if(www2.error == null && !www2.text.Contains("No traffic reports!")){
			string[] tunnelTraffic = www2.text.Split("\n"[0]);
			trafficReportTimeout = Convert.ToInt32(tunnelTraffic[0]);
			dataPriority = tunnelTraffic[1];
			numReportsRequired = Convert.ToInt32(tunnelTraffic[2]);	
			displayDuration = Convert.ToInt32(tunnelTraffic[3]);
						
			double averageSpeed;
			double averageDuration;
			
			int index = 0;
			int startIndex = 4;
			int fieldsPerTunnel = 3;

			// The settings above are stored even when native data is turned off.
			if(dataPriority != "NativeOff"){

				// if the mapquest reports are blank and we want to use mapquest data or we prefer the native app
				if(((hamptonRoadsBridgeTunnelReportWest == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){
					// create an index to the native traffic strings
					index = startIndex;
					
					// if the current native strings have enough reports to overwrite a report
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						// get the average speed for this tunnel direction
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						
						// get the average clear time for this tunnel
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
						
						// assign HRBT West Speed, which is only needed for updating a widget without applying too much logic
						hrbtWestSpeed = (int)averageSpeed; 
						
						// if the average speed is 50 mph or lower, post a report
						if(averageSpeed <= 50){
							hamptonRoadsBridgeTunnelReportWest = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" HRBT W/B";
						}
						else{
							hamptonRoadsBridgeTunnelReportWest = string.Empty;
						}
						
						// assign traffic meters based on the average speeds
						if(averageSpeed >= 55){
							hamptonRoadsBridgeTunnelTrafficWest = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 35){
							hamptonRoadsBridgeTunnelTrafficWest = TrafficType.light;
						}
						if(averageSpeed < 35 && averageSpeed >= 15){
							hamptonRoadsBridgeTunnelTrafficWest = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							hamptonRoadsBridgeTunnelTrafficWest = TrafficType.heavy;
						}
					}
				}	
				// if the mapquest reports are blank and we want to use mapquest data or we prefer the native app
				if(((hamptonRoadsBridgeTunnelReportEast == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){

					// Same steps as the west direction, using the next group of three lines.
					index = startIndex + fieldsPerTunnel;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
						
						hrbtEastSpeed = (int)averageSpeed;

						if(averageSpeed <= 50){
							hamptonRoadsBridgeTunnelReportEast = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" HRBT E/B";
						}
						else{
							hamptonRoadsBridgeTunnelReportEast = string.Empty;
						}
						
						if(averageSpeed >= 55){
							hamptonRoadsBridgeTunnelTrafficEast = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 35){
							hamptonRoadsBridgeTunnelTrafficEast = TrafficType.light;
						}
						if(averageSpeed < 35 && averageSpeed >= 15){
							hamptonRoadsBridgeTunnelTrafficEast = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							hamptonRoadsBridgeTunnelTrafficEast = TrafficType.heavy;
						}
					}
				}
				// Same steps for Monitor Merrimac with group 2; its "West" fields are labelled W/B
				// in this native text.
				if(((monitorMerrimacTunnelReportWest == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){					
					index = startIndex + fieldsPerTunnel*2;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
					
						mmWestSpeed = (int)averageSpeed;

						if(averageSpeed <= 50){
							monitorMerrimacTunnelReportWest = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" MM W/B";
						}
						else{
							monitorMerrimacTunnelReportWest = string.Empty;
						}
						
						if(averageSpeed >= 55){
							monitorMerrimacTunnelTrafficWest = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 35){
							monitorMerrimacTunnelTrafficWest = TrafficType.light;
						}
						if(averageSpeed < 35 && averageSpeed >= 15){
							monitorMerrimacTunnelTrafficWest = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							monitorMerrimacTunnelTrafficWest = TrafficType.heavy;
						}
					}
				}
				if( ((monitorMerrimacTunnelReportEast == string.Empty) && (dataPriority == "MapQuest"))|| (dataPriority == "Native")){					
					index = startIndex + fieldsPerTunnel*3;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;

						mmEastSpeed = (int)averageSpeed;
					
						if(averageSpeed <= 50){
							monitorMerrimacTunnelReportEast = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" MM E/B";
						}
						else{
							monitorMerrimacTunnelReportEast = string.Empty;
						}
						
						if(averageSpeed >= 55){
							monitorMerrimacTunnelTrafficEast = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 35){
							monitorMerrimacTunnelTrafficEast = TrafficType.light;
						}
						if(averageSpeed < 35 && averageSpeed >= 15){
							monitorMerrimacTunnelTrafficEast = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							monitorMerrimacTunnelTrafficEast = TrafficType.heavy;
						}
					}
				}
				// Downtown and Midtown use lower limits: a report only at 30 mph or below, with
				// light covering 30 to below 55 and medium 15 to below 30.
				if(((downtownTunnelReportWest == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){					
					index = startIndex + fieldsPerTunnel*4;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;

						downtownWestSpeed = (int)averageSpeed;
					
						if(averageSpeed <= 30){
							downtownTunnelReportWest = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" Downtown W/B";
						}
						else{
							downtownTunnelReportWest = string.Empty;
						}
						
						if(averageSpeed >= 55){
							downtownTunnelTrafficWest = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 30){
							downtownTunnelTrafficWest = TrafficType.light;
						}
						if(averageSpeed < 30 && averageSpeed >= 15){
							downtownTunnelTrafficWest = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							downtownTunnelTrafficWest = TrafficType.heavy;
						}
					}
				}

				// Downtown east uses group 5 with the same lower limits as Downtown west.
				if(((downtownTunnelReportEast == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){					
					index = startIndex + fieldsPerTunnel*5;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
						
						downtownEastSpeed = (int)averageSpeed;

						if(averageSpeed <= 30){
							downtownTunnelReportEast = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" Downtown E/B";
						}
						else{
							downtownTunnelReportEast = string.Empty;
						}
						
						if(averageSpeed >= 55){
							downtownTunnelTrafficEast = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 30){
							downtownTunnelTrafficEast = TrafficType.light;
						}
						if(averageSpeed < 30 && averageSpeed >= 15){
							downtownTunnelTrafficEast = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							downtownTunnelTrafficEast = TrafficType.heavy;
						}
					}
				}
				// Midtown uses groups 6 and 7 with the same lower limits as Downtown.
				if(((midtownTunnelReportWest == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){		
					index = startIndex + fieldsPerTunnel*6;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
					
						midtownWestSpeed = (int)averageSpeed;

						if(averageSpeed <= 30){
							midtownTunnelReportWest = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" Midtown W/B";
						}
						else{
							midtownTunnelReportWest = string.Empty;
						}
						
						if(averageSpeed >= 55){
							midtownTunnelTrafficWest = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 30){
							midtownTunnelTrafficWest = TrafficType.light;
						}
						if(averageSpeed < 30 && averageSpeed >= 15){
							midtownTunnelTrafficWest = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							midtownTunnelTrafficWest = TrafficType.heavy;
						}
					}
				}	
				if(((midtownTunnelReportEast == string.Empty) && (dataPriority == "MapQuest")) || (dataPriority == "Native")){					
					index = startIndex + fieldsPerTunnel*7;
					
					if(Convert.ToInt32(tunnelTraffic[index]) > numReportsRequired){
						averageSpeed = Convert.ToDouble(tunnelTraffic[index + 1]) / Convert.ToDouble(tunnelTraffic[index]);
						averageDuration = (Convert.ToDouble(tunnelTraffic[index + 2]) / Convert.ToDouble(tunnelTraffic[index])) + 1;
						
						midtownEastSpeed = (int)averageSpeed;

						if(averageSpeed <= 30){
							midtownTunnelReportEast = ((int)averageSpeed)+"mph "+((displayDuration == 0) ? string.Empty : ((int)averageDuration)+"min")+" Midtown E/B";
						}
						else{
							midtownTunnelReportEast = string.Empty;
						}
						
						if(averageSpeed >= 55){
							midtownTunnelTrafficEast = TrafficType.none;
						}
						if(averageSpeed < 55 && averageSpeed >= 30){
							midtownTunnelTrafficEast = TrafficType.light;
						}
						if(averageSpeed < 30 && averageSpeed >= 15){
							midtownTunnelTrafficEast = TrafficType.medium;
						}
						if(averageSpeed < 15 && averageSpeed >= 0){
							midtownTunnelTrafficEast = TrafficType.heavy;
						}
					}
				}
			}
		}
						
		// Closures are read last so that they override both MapQuest and native results for the
		// named directions.
		www1 = new WWW(urlGetScheduledClosures);															
		yield return www1;
		// Each response line must match a case name exactly; unknown lines, blank lines and
		// duplicates have no further effect.
		if(www1.error == null && !www1.text.Contains("No scheduled closures!")){				
			string[] array = www1.text.Split("\n"[0]);
			foreach(string s in array){
				// A closure sets the flag, a fixed "CLOSED" report and the stopped level for that
				// one direction.
				switch(s){
					case "HRBTEast":
						hrbtEastClosed = 1;
						hamptonRoadsBridgeTunnelReportEast = "HRBT E/B CLOSED";
						hamptonRoadsBridgeTunnelTrafficEast = TrafficType.stopped;
						break;
					case "HRBTWest":
						hrbtWestClosed = 1;
						hamptonRoadsBridgeTunnelReportWest = "HRBT W/B CLOSED";
						hamptonRoadsBridgeTunnelTrafficWest = TrafficType.stopped;
						break;
					case "MMEast":
						mmEastClosed = 1;
						// MM "East" is reported as southbound, in keeping with the MapQuest
						// mapping above.
						monitorMerrimacTunnelReportEast = "MM S/B CLOSED";
						monitorMerrimacTunnelTrafficEast = TrafficType.stopped;
						break;
					case "MMWest":
						mmWestClosed = 1;
						monitorMerrimacTunnelReportWest = "MM N/B CLOSED";
						monitorMerrimacTunnelTrafficWest = TrafficType.stopped;
						break;
					case "DowntownEast":
						downtownEastClosed = 1;
						downtownTunnelReportEast = "Downtown E/B CLOSED";
						downtownTunnelTrafficEast = TrafficType.stopped;
						break;
					case "DowntownWest":
						downtownWestClosed = 1;
						downtownTunnelReportWest = "Downtown W/B CLOSED";
						downtownTunnelTrafficWest = TrafficType.stopped;
						break;
					case "MidtownEast":
						midtownEastClosed = 1;
						midtownTunnelReportEast = "Midtown E/B CLOSED";
						midtownTunnelTrafficEast = TrafficType.stopped;
						break;
					case "MidtownWest":
						midtownWestClosed = 1;
						midtownTunnelReportWest = "Midtown W/B CLOSED";
						midtownTunnelTrafficWest = TrafficType.stopped;
						break;
				}
			}
		}
	}
}
