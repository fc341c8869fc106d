/*
 * Tracks the device's GPS fixes in Unity, derives speed and heading from consecutive fixes, and
 * decides which of the Locations polygons the recent positions fall in. Start waits for the
 * location service and restores saved zone state from PlayerPrefs. Update then samples each fix,
 * streams raw readings to the data-pipe URLs once per wall-clock second, and after every three
 * recorded samples recomputes the averages and picks a zone. Zone entries and periodic refreshes
 * post traffic reports through SendTrafficReport, which also saves the state that Start reads
 * back. Nearly all state is static, so every instance of the component shares one set of lists,
 * averages and zone data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Unity component whose coroutines (Start, GetDataPipes, SendDataPipe, SendTrafficReport) and
/// per-frame Update all read and write the shared static fields below.
/// </summary>
public class GPS : MonoBehaviour {
    public static double newLat;
    public static double newLng;
    /// <summary>
    /// Stored as (longitude, latitude), so x is longitude; Scale and the polygon tests rely on this
    /// order.
    /// </summary>
    public static Vector2 currentLocation;
    public static double lastLat;
    public static double lastLng;
    public static double lastTime;
	public static double speed = 0;
    /// <summary>
    /// Multiplies degree offsets from Locations.center before polygon tests, so 0.001 degrees
    /// becomes 10 units.
    /// </summary>
    public static float scalar = 10000;
	/// <summary>
	/// Set afresh on each sampling pass to the last polygon in check order that contains the
	/// current fix, or empty when none does.
	/// </summary>
	public static string quickReportZone = string.Empty;
    public static double averageSpeed = 0;
    /// <summary>
    /// Rolling sample windows filled in step by Update; averages are taken over whatever they hold
    /// at averaging time.
    /// </summary>
    public static List<double> speeds = new List<double>();
    public static Vector2 averageLocation = Vector2.zero;
    public static List<Vector2> locations = new List<Vector2>();
    public static double averageDirection = 0;
    public static List<double> directions = new List<double>();
    public static double direction;
    public static bool onTunnel = false;
    /// <summary>
    /// Factor applied to GetSpeed's km/h result to give the mph value shown in OnGUI.
    /// </summary>
    private static double mph = 0.621371192237334;
    private GameObject go;
    private Vector2 testLocation;
    private static bool uploadData = true;    
    private static bool production = true;
    private static string urlSendTrafficReport = "http://www.traffic-reports.example/apiVersioned/3/SendTrafficReport.php";
    /// <summary>
    /// Current zone name, "HR" when no polygon won, or empty before any zone has been chosen; saved
    /// to PlayerPrefs and restored by Start.
    /// </summary>
    [HideInInspector]
    public static string lastZone = string.Empty;
    private static DateTime enterTime = DateTime.MinValue;
    private static TimeSpan duration = TimeSpan.Zero;
    private static string locationPolygon = string.Empty;
    private static DateTime lastReportTime = DateTime.MinValue;
    /// <summary>
    /// speeds.Count at the last averaging pass; averaging runs again once three more samples
    /// arrive.
    /// </summary>
    private static int lastSpeedsCount = 0;
	/// <summary>
	/// Game time of the last sampling pass, used to force a pass every 3.33 seconds even when the
	/// GPS timestamp has not changed.
	/// </summary>
	private static float lastSpeedCheckTime;
	private static string urlGetDataPipeCount = "http://www.traffic-reports.example/apiVersioned/3/GetDataPipeCount.php";
	private static string urlGetDataPipe = "http://www.traffic-reports.example/apiVersioned/3/GetDataPipe.php";
	private static float lastDataPipeTime = 0;    
	/// <summary>
	/// Endpoints filled by GetDataPipes; Update posts each raw fix to every one of them.
	/// </summary>
	private static List<string> dataPipeURLs = new List<string>();
	private static DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
	/// <summary>
	/// Whole Unix seconds; Update compares these two to limit data-pipe posts to once per second.
	/// </summary>
	private static int currentTimestamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	private static int lastTimestamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	/// <summary>
	/// Set while GetDataPipes runs so Start and Update do not launch a second fetch.
	/// </summary>
	private static bool fetchingDataPipes = false;

    /// <summary>
    /// Coroutine that starts the location service, waits for it to come up, then restores saved
    /// zone state if the last report is recent enough and begins fetching data-pipe URLs.
    /// </summary>
    public IEnumerator Start() {
		if (!Input.location.isEnabledByUser) {
			yield return false;
		}

		// Asks for 1 metre accuracy and a 0 metre update distance, so every movement can produce a
		// new fix.
		Input.location.Start(1, 0);

		// Polls once a second for at most 20 seconds while the service is still initializing.
		int maxWait = 20;
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
			yield return new WaitForSeconds (1);
			maxWait--;
		}

		if (maxWait < 1) {
			print ("Timed out");
			yield return false;
		}

		if (Input.location.status == LocationServiceStatus.Failed) {
			print ("Unable to determine device location");
			yield return false;
		} else {
			print("Location: " + 
			      Input.location.lastData.latitude + " " +
			      Input.location.lastData.longitude + " " +
			      Input.location.lastData.altitude + " " +
			      Input.location.lastData.horizontalAccuracy + " " +
			      Input.location.lastData.timestamp);
            // One second behind the fix, so lastTime differs from the current timestamp and the
            // first Update takes the sampling branch.
            lastTime = Input.location.lastData.timestamp - 1;
		}

        if (PlayerPrefs.HasKey("LastReportTime"))
        {
            lastReportTime = DateTime.Parse(PlayerPrefs.GetString("LastReportTime"));
        }
        // With no saved report time, lastReportTime stays at DateTime.MinValue, the gap is very
        // large and nothing is restored.
        int reportGap = (int)(DateTime.Now - lastReportTime).TotalMinutes;
        int maxGap = TrafficReporter.trafficReportTimeout;        
        // Restores only when the last report is at most trafficReportTimeout minutes old; with a
        // timeout of 10, a report 7 minutes ago is resumed.
        if (reportGap <= maxGap)
        {
            if (PlayerPrefs.HasKey("EnterTime"))
            {
                enterTime = DateTime.Parse(PlayerPrefs.GetString("EnterTime"));
            }
            if (PlayerPrefs.HasKey("LastZone"))
            {
                lastZone = PlayerPrefs.GetString("LastZone");
            }
            if (PlayerPrefs.HasKey("AverageSpeed"))
            {
                averageSpeed = PlayerPrefs.GetInt("AverageSpeed");
            }
            // Refills speeds with NumSpeeds copies of the saved average so the mean resumes from
            // it; a saved 42 and count 6 gives six entries of 42. With lastSpeedsCount still 0, a
            // refill of three or more makes the first sampling pass recompute averages.
            if (PlayerPrefs.HasKey("NumSpeeds"))
            {
                for (int i = 0; i < PlayerPrefs.GetInt("NumSpeeds"); i++)
                {
                    speeds.Add(averageSpeed);
                }
            }
            if (PlayerPrefs.HasKey("AverageDirection"))
            {
                averageDirection = PlayerPrefs.GetInt("AverageDirection");
            }
        }      

       	if (!fetchingDataPipes) {
            StartCoroutine(GetDataPipes());
        }
        lastDataPipeTime = Time.time;
	}

	/// <summary>
	/// Debug overlay shown only while two fingers touch the screen; text colour follows
	/// TimeCalc.NightTime so it stays readable.
	/// </summary>
	public void OnGUI() {	
		if (Input.touchCount == 2) {
			if (TimeCalc.NightTime ()) {
				GUI.contentColor = Color.white;
			} else {
				GUI.contentColor = Color.black;
			}
			GUI.Label(new Rect(0,0,Screen.width,Screen.height), "Location = " + locationPolygon
				+ " Your Speed - " + Math.Round(speed) + " mph  Your Heading - " + HeadingNorth(averageDirection) + " " + HeadingEast(averageDirection) + " " + HeadingSouth(averageDirection) + " " + HeadingWest(averageDirection));
		}
	}

    /// <summary>
    /// Per-frame driver: posts raw fixes to the data pipes, samples speed and direction, averages
    /// them, picks a zone and sends traffic reports.
    /// </summary>
    public void Update() {
		currentTimestamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        if (Input.location.status == LocationServiceStatus.Running) {
			bool newUpdate = false;
			double currentGpsTimestamp = Input.location.lastData.timestamp;
            double newAlt = Input.location.lastData.altitude;
            float newHorizAccuracy = Input.location.lastData.horizontalAccuracy;
            newLat = Input.location.lastData.latitude;
            newLng = Input.location.lastData.longitude;

			// At most once per wall-clock second: fetch the pipe URLs if none are known and no
			// fetch is running, otherwise post the current fix to each known URL.
			if (currentTimestamp - lastTimestamp >= 1) {
				if (dataPipeURLs.Count == 0 && !fetchingDataPipes) {
                	StartCoroutine(GetDataPipes());
				} else {
    			    foreach (string item in dataPipeURLs) {      
                  		StartCoroutine(SendDataPipe(item, currentTimestamp, currentGpsTimestamp, newLat, speed, newLng, (int)newAlt, (int)newHorizAccuracy));
					}
				}
				lastTimestamp = currentTimestamp;
			}

			// Samples on a new GPS timestamp, or every 3.33 seconds of game time so a stationary
			// device still records zero speed.
			if (lastTime != currentGpsTimestamp || lastSpeedCheckTime + 3.33f < Time.time) {
                currentLocation = new Vector2 ((float)newLng, (float)newLat);
				quickReportZone = string.Empty;
                // All eight checks run, so when polygons overlap the last match in this order
                // wins.
                if (Locations.hrbtWest.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "HRBTWest";
                }
                if (Locations.hrbtEast.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "HRBTEast";
                }
                if (Locations.mmWest.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "MMWest";
                }
                if (Locations.mmEast.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "MMEast";
                }
                if (Locations.downtownWest.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "DowntownWest";
                }
                if (Locations.downtownEast.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "DowntownEast";
                }
                if (Locations.midtownWest.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "MidtownWest";
                }
                if (Locations.midtownEast.OverlapPoint(Scale(Locations.center, currentLocation, scalar))) {
                    quickReportZone = "MidtownEast";
                }
                
                // Speed from the previous fix to this one; 0.5 km covered in 30 s gives 60 km/h,
                // times the mph factor is 37.28, rounded to 37.
                speed = Math.Round(mph * GetSpeed (lastLat, lastLng, newLat, newLng, ConvertFromUnixTimestamp (currentGpsTimestamp), ConvertFromUnixTimestamp (lastTime)));
                // A zero-second gap makes GetSpeed infinite, which the clamp turns into 100.
                speed = Mathf.Clamp((float)speed, 0, 100);
                // An unchanged GPS timestamp means a timed pass without a new fix, so the device
                // counts as stopped.
                if (lastTime == currentGpsTimestamp) {
                    speed = 0;
                }
                lastSpeedCheckTime = Time.time;

                // A NaN speed fails these comparisons, so the sample and its location and
                // direction are not recorded.
                if (speed <= 100 && speed >= 0 && speed != double.PositiveInfinity && speed != double.NegativeInfinity) {
                    speeds.Add(speed);
                    locations.Add(currentLocation);
                    directions.Add(GetDirection (lastLat, lastLng, newLat, newLng));
                }

                // Recomputes averages after every third new sample, e.g. last at 6 samples, next
                // at 9.
                if (speeds.Count - lastSpeedsCount >= 3) {
                    lastSpeedsCount = speeds.Count;
                    averageSpeed = speeds.Sum() / speeds.Count;
                    // Plain arithmetic mean of the stored (longitude, latitude) points.
                    averageLocation = new Vector2(locations.Sum(l => l.x), locations.Sum(l => l.y)) / locations.Count;
                    // Circular mean of the headings: summing sines and cosines before Atan2 makes
                    // 350 and 10 average to 0, not 180, and the +360 and % 360 keep the result in
                    // [0, 360).
                    averageDirection = (rad2deg(Math.Atan2(directions.Sum(d => Math.Sin(deg2rad(d))), directions.Sum(d => Math.Cos(deg2rad(d))))) + 360) % 360;

                    Debug.Log("Average Location = " + Scale (Locations.center, averageLocation, scalar) + "\nAverage Speed = " + averageSpeed + "\nHeading = " + direction + "\nTime = " + enterTime.ToString("yyyy-MM-dd HH:mm:ss") + "\nDuration = " + duration);

                    // Reset each averaging pass; the zone blocks below set it again when a polygon
                    // wins.
                    onTunnel = false;
                    // With a zero average nothing below runs, so lastZone and locationPolygon keep
                    // their previous values.
                    if (averageSpeed > 0) {
                        int hrbtWest = 0;
                        int hrbtEast = 0;
                        int mmWest = 0;
                        int mmEast = 0;
                        int downtownWest = 0;
                        int downtownEast = 0;
                        int midtownWest = 0;
                        int midtownEast = 0;

                        // Counts how many window points lie in each polygon; a point inside
                        // overlapping polygons adds to each of them.
                        foreach (Vector2 l in locations) {
                            if (Locations.hrbtWest.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                hrbtWest++;
                            }
                            if (Locations.hrbtEast.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                hrbtEast++;
                            }
                            if (Locations.mmWest.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                mmWest++;
                            }
                            if (Locations.mmEast.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                mmEast++;
                            }
                            if (Locations.downtownWest.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                downtownWest++;
                            }
                            if (Locations.downtownEast.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                downtownEast++;
                            }
                            if (Locations.midtownWest.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                midtownWest++;
                            }
                            if (Locations.midtownEast.OverlapPoint(Scale (Locations.center, l, scalar))) {
                                midtownEast++;
                            }
                        }

                        List<int> polygonsHit = new List<int>();
                        polygonsHit.Add(hrbtWest);
                        polygonsHit.Add(hrbtEast);
                        polygonsHit.Add(mmWest);
                        polygonsHit.Add(mmEast);
                        polygonsHit.Add(downtownWest);
                        polygonsHit.Add(downtownEast);
                        polygonsHit.Add(midtownWest);
                        polygonsHit.Add(midtownEast);
                        // Sort then Reverse gives descending order, so element 0 is the highest
                        // count.
                        polygonsHit.Sort();
                        polygonsHit.Reverse();

                        // Each block below needs its own count to equal the highest and exceed
                        // this, so a zone wins only with at least one hit. On a tie every tied
                        // block runs in order and the last leaves its name in lastZone and
                        // locationPolygon.
                        int min = 0;

                        if (polygonsHit[0] > min && polygonsHit[0] == hrbtWest) {
                            Debug.Log("HRBT West Polygon works!");
                            locationPolygon = "HRBTWestPoly";
                            onTunnel = true;
                            // Entering a new zone restarts the timer and empties the sample lists
                            // so later averages come only from this zone; staying in it just
                            // extends duration. A report is sent on every averaging pass while the
                            // zone keeps winning.
                            if (lastZone != "HRBTWest") {
                                enterTime = DateTime.Now;
                                lastZone = "HRBTWest";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == hrbtEast) {
                            Debug.Log("HRBT East Polygon works!");
                            locationPolygon = "HRBTEastPoly";
                            onTunnel = true;
                            if (lastZone != "HRBTEast") {
                                enterTime = DateTime.Now;
                                lastZone = "HRBTEast";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == mmWest) {
                            Debug.Log("MM West Polygon works!");
                            locationPolygon = "MMWestPoly";
                            onTunnel = true;
                            if (lastZone != "MMWest") {
                                enterTime = DateTime.Now;
                                lastZone = "MMWest";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == mmEast) {
                            Debug.Log("MM East Polygon works!");
                            locationPolygon = "MMEastPoly";
                            onTunnel = true;
                            if (lastZone != "MMEast") {
                                enterTime = DateTime.Now;
                                lastZone = "MMEast";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == downtownWest) {
                            Debug.Log("Downtown West Polygon works!");
                            locationPolygon = "DowntownWestPoly";
                            onTunnel = true;
                            if (lastZone != "DowntownWest") {
                                enterTime = DateTime.Now;
                                lastZone = "DowntownWest";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == downtownEast) {
                            Debug.Log("Downtown East Polygon works!");
                            locationPolygon = "DowntownEastPoly";
                            onTunnel = true;
                            if (lastZone != "DowntownEast") {
                                enterTime = DateTime.Now;
                                lastZone = "DowntownEast";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == midtownWest) {
                            Debug.Log("Midtown West Polygon works!");
                            locationPolygon = "MidtownWestPoly";
                            onTunnel = true;
                            if (lastZone != "MidtownWest") {
                                enterTime = DateTime.Now;
                                lastZone = "MidtownWest";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                            }
                        }

                        if (polygonsHit[0] > min && polygonsHit[0] == midtownEast) {
                            Debug.Log("Midtown East Polygon works!");
                            locationPolygon = "MidtownEastPoly";
                            onTunnel = true;
                            if (lastZone != "MidtownEast") {
                                enterTime = DateTime.Now;
                                lastZone = "MidtownEast";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }
                            if (uploadData) {
                                StartCoroutine(SendTrafficReport(lastZone, averageSpeed.ToString(), HeadingString(averageDirection), ((int)duration.TotalMinutes).ToString()));
                            }
                        }           

                        // No polygon won, so the position counts as the general "HR" zone with the
                        // same timer and clearing rules.
                        if (!onTunnel) {
                            locationPolygon = "HR";
                            if (lastZone != "HR") {
                                enterTime = DateTime.Now;
                                lastZone = "HR";
                                duration = TimeSpan.Zero;
                                ClearLists ();
                            } else {
                                duration = DateTime.Now - enterTime;
                            }                        
                            // With production set to true here, HR reports are not posted.
                            if (uploadData && !production) {
                                StartCoroutine(SendTrafficReport("HR", averageSpeed.ToString(), HeadingString(averageDirection), ((int)duration.TotalMinutes).ToString()));
                            }
                        }             
                    }
                }

                // The current fix becomes the previous one for the next speed and direction
                // calculation.
                TrimLists ();
                lastLat = newLat;
                lastLng = newLng;
                lastTime = currentGpsTimestamp;
                // Refresh window: with a timeout of 10, a slow vehicle (under 5 mph) still in a
                // named zone is reported again 9 or 10 minutes after the last report. Sending
                // resets lastReportTime, so the window does not repeat until the next gap.
                int minutes = (int)(DateTime.Now - lastReportTime).TotalMinutes;
                int minTime = TrafficReporter.trafficReportTimeout - 1;
                int maxTime = TrafficReporter.trafficReportTimeout;
			    if (minutes >= minTime && minutes <= maxTime && speed < 5 && lastZone != "HR" && lastZone != string.Empty && uploadData) {
				    duration = DateTime.Now - enterTime;
                    StartCoroutine (SendTrafficReport (lastZone, averageSpeed.ToString (), HeadingString (averageDirection), ((int)duration.TotalMinutes).ToString ()));
                }
            }
        }
    }

    /// <summary>
    /// Bounds the sample windows after each sampling pass.
    /// </summary>
    public void TrimLists() {
        // Drops the oldest 10 speeds at 1000 and resets lastSpeedsCount, so the every-third count
        // starts from the new size.
        if (speeds.Count >= 1000) {
            speeds.RemoveRange(0, 10);
            lastSpeedsCount = speeds.Count;
        }

        // Reaching 10 removes all 10 entries, so these windows restart empty and hold up to ten
        // points when averages are taken.
        if (locations.Count >= 10) {
            locations.RemoveRange(0, 10);
        }

        if (directions.Count >= 10) {
            directions.RemoveRange(0, 10);
        }
    }

    /// <summary>
    /// Empties all three windows and zeroes lastSpeedsCount, so averaging resumes after three fresh
    /// samples.
    /// </summary>
    public void ClearLists() {
        speeds.Clear();
        locations.Clear();
        directions.Clear();
        lastSpeedsCount = speeds.Count;
    }

	/// <summary>
	/// Coroutine that asks for the number of data pipes, then requests each URL by its "sequence"
	/// index and collects the replies into dataPipeURLs.
	/// </summary>
	public IEnumerator GetDataPipes() {
		fetchingDataPipes = true;
		Debug.Log ("fetchingDataPipes Begin = " + fetchingDataPipes);
		if (!String.IsNullOrEmpty(urlGetDataPipeCount)) {
			WWWForm form = new WWWForm();
			WWW www = new WWW(urlGetDataPipeCount);
			yield return www;

			if (www.error == null) {
				Debug.Log("Get Data Pipe Count - " + www.text);
			}

			int dataPipeCount;
			// A failed request or non-numeric reply leaves the previous URL list untouched.
			if (www.error == null && int.TryParse(www.text, out dataPipeCount)) {
				Debug.Log ("dataPipeCount = " + dataPipeCount);
				// Cleared before the per-index requests, so Update posts to a partly filled list
				// while the fetch is still running.
				dataPipeURLs.Clear();

				for (int i = 0; i < dataPipeCount; i++) {
					if (!String.IsNullOrEmpty(urlGetDataPipe)) {
						Debug.Log("i = " + i);
						form = new WWWForm();
						form.AddField("sequence", i + string.Empty);
						www = new WWW(urlGetDataPipe, form);
						yield return www;

						// A failed request for one index is skipped, so the list can end up
						// shorter than the reported count.
						if (www.error == null) {
							Debug.Log("Get Data Pipe - " + www.text);
							dataPipeURLs.Add(www.text);
						}
					}
				}
			}
		}
		// Cleared on every exit path, including a failed count request.
		fetchingDataPipes = false;
		Debug.Log ("fetchingDataPipes End = " + fetchingDataPipes);
	}

	/// <summary>
	/// Coroutine that posts one raw fix, tagged with Analytics.uniqueID and both the wall-clock and
	/// GPS timestamps, to one data-pipe URL and logs the reply or error.
	/// </summary>
	public IEnumerator SendDataPipe(string url, double timestamp, double gpsTimestamp, double gpsLat, double gpsSpeed, double gpsLong, double gpsAlt, int gpsAccuracy) {
		Debug.Log ("SendDataPipe() " + url);
		WWWForm form = new WWWForm();
		form.AddField("tripid", Analytics.uniqueID);
		form.AddField("timestamp", timestamp + string.Empty);
		form.AddField("gpsTimestamp", gpsTimestamp + string.Empty);
		form.AddField("gpsLat", gpsLat + string.Empty);
		form.AddField("gpsSpeed", gpsSpeed + string.Empty);
		form.AddField("gpsLong", gpsLong + string.Empty);
		form.AddField("gpsAlt", gpsAlt + string.Empty);
		form.AddField("gpsAccuracy", gpsAccuracy + string.Empty);

		WWW www = new WWW(url, form);
		yield return www;

		if (www.error == null) {
			Debug.Log("Send Data Pipe - " + www.text);
		} else {
			Debug.Log(www.error);
		}
	}

    /// <summary>
    /// Coroutine that saves the zone state and posts one traffic report, unless
    /// TrafficReporter.dataPriority is "NativeOff", in which case nothing is saved or sent.
    /// </summary>
    public IEnumerator SendTrafficReport(string pLocation, string pSpeed, string pHeading, string pDuration) {
        if (TrafficReporter.dataPriority == "NativeOff") {
            yield break;
        }

        // Saved before the request so a restart can resume the zone even if the post fails;
        // average speed and direction are stored truncated to whole numbers.
        lastReportTime = DateTime.Now;
        PlayerPrefs.SetString("EnterTime", enterTime.ToString());
        PlayerPrefs.SetString("LastReportTime", lastReportTime.ToString());
        PlayerPrefs.SetString("LastZone", lastZone);
        PlayerPrefs.SetInt("AverageSpeed", (int)averageSpeed);
        PlayerPrefs.SetInt("NumSpeeds", speeds.Count);
        PlayerPrefs.SetInt("AverageDirection", (int)averageDirection);        

        WWWForm form = new WWWForm();
        form.AddField("id", Analytics.uniqueID);
        form.AddField("location", pLocation);
        form.AddField("speed", pSpeed);
        form.AddField("heading", pHeading);
        form.AddField("duration", pDuration);

        WWW www = new WWW(urlSendTrafficReport, form);
        yield return www;

        // Check for errors 
        if (www.error == null) {
            Debug.Log("Send Traffic Report - " + www.text);
        }
    }

    /// <summary>
    /// Names the 90-degree sector holding the angle, each sector including its lower bound: 44.9
    /// gives North and 45 gives East. Only NaN fails all four tests and gives an empty string.
    /// </summary>
    public static string HeadingString(double angle) {
        if (HeadingNorth(angle)) {
            return "North";
        } else if (HeadingEast(angle)) {
            return "East";
        } else if (HeadingSouth(angle)) {
            return "South";
        } else if (HeadingWest(angle)) {
            return "West";
        }

        return string.Empty;
    }

    /// <summary>
    /// Also true for any angle below 45, including negatives.
    /// </summary>
    public static bool HeadingNorth(double angle) {
        if (angle >= 315 || angle < 45) {
            return true;
        }

        return false;
    }

    public static bool HeadingEast(double angle) {
        if (angle >= 45 && angle < 135) {
            return true;
        }

        return false;
    }

    public static bool HeadingSouth(double angle) {
        if (angle >= 135 && angle < 225) {
            return true;
        }

        return false;
    }

    public static bool HeadingWest(double angle) {
        if (angle >= 225 && angle < 315) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns Unix seconds into a UTC DateTime, keeping the fractional part.
    /// </summary>
    public static DateTime ConvertFromUnixTimestamp(double timestamp) {
        return epochStart.AddSeconds(timestamp);
    }

    /// <summary>
    /// Whole Unix seconds, rounded down, after converting the date to UTC.
    /// </summary>
    public static double ConvertToUnixTimestamp(DateTime date) {
        TimeSpan diff = date.ToUniversalTime() - epochStart;
        return Math.Floor(diff.TotalSeconds);
    }

    public static double deg2rad(double deg) {
        return deg * Mathf.Deg2Rad;
    }

    public static double rad2deg(double rad) {
        return rad * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Great-circle distance in whole metres by the spherical law of cosines.
    /// </summary>
    public static double GetDistance(double lat1, double lon1, double lat2, double lon2) {
        double theta = lon1 - lon2;
        // Cosine of the central angle between the two points; Acos turns it into the angle itself.
        double dist = Math.Sin(deg2rad(lat1))*Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1))*Math.Cos(deg2rad(lat2))*Math.Cos(deg2rad(theta));
            dist = Math.Acos(dist);
            // The angle in degrees times 60 × 1.1515 gives miles, times 1.609344 kilometres, times
            // 1000 metres.
            dist = Math.Abs(Math.Round(rad2deg(dist) * 60 * 1.1515f * 1.609344f * 1000));
        return dist;
    }

    /// <summary>
    /// Initial bearing from the first point to the second, in whole degrees clockwise from north,
    /// in [0, 360).
    /// </summary>
    public static double GetDirection(double lat1, double lon1, double lat2, double lon2) {
        double dlat = deg2rad(lat1) - deg2rad(lat2);
        double dlon = deg2rad(lon1) - deg2rad(lon2);
        double y = Math.Sin(dlon) * Math.Cos(deg2rad(lat2));
        double x = Math.Cos(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) - Math.Sin(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(dlon);
        // Negating y reverses the lon1 - lon2 order used in dlon; moving due east along the
        // equator gives Atan2(positive, 0) = 90.
        double brng = Math.Round(rad2deg(Math.Atan2(-y, x)));
        if (brng < 0) {
            brng += 360;
        }

        return brng;
    }

    /// <summary>
    /// Speed in whole km/h from two fixes and their times; the order of the times does not matter.
    /// </summary>
    public static double GetSpeed(double lat1, double lon1, double lat2, double lon2, DateTime CurTime, DateTime PrevTime) {
        TimeSpan Duration = CurTime.Subtract(PrevTime);
        // The gap is rounded to whole seconds, so fixes under half a second apart divide by zero.
        double seconds = Math.Round(Duration.TotalSeconds);
        double theta = lon1 - lon2;
        double dist = Math.Sin(deg2rad(lat1))*Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1))*Math.Cos(deg2rad(lat2))*Math.Cos(deg2rad(theta));
            dist = Math.Acos(dist);
            dist = rad2deg(dist) * 60 * 1.1515f * 1.609344f;
        // Kilometres per second times 3600; 1 km in 60 s gives 60.
        double speed = Math.Abs(Math.Round( dist / Math.Abs(seconds) * 60 * 60));
        return speed;
    }

    /// <summary>
    /// Absolute gap in whole seconds, e.g. 90.4 s gives 90 in either order.
    /// </summary>
    public static double GetDuration(DateTime CurTime, DateTime PrevTime) {
        TimeSpan Duration = CurTime.Subtract(PrevTime);
        double totalSeconds = Math.Abs(Math.Round(Duration.TotalSeconds));
        return totalSeconds;
    }

	/// <summary>
	/// Moves a (longitude, latitude) point into the polygons' space: subtract the center, then
	/// multiply by scalar.
	/// </summary>
	public static Vector2 Scale (Vector2 center, Vector2 coord, float scalar) {
		return (coord - center) * scalar;
	}
}
