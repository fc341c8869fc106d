/*
 * Posts a snapshot of traffic speeds and closure flags to a reporting endpoint at each quarter
 * hour of the local clock. The values come from static fields on TrafficReporter. Start waits for
 * the next quarter-hour boundary and then launches Report. Each Report sends its form, adds the
 * result to a running log, waits for the next boundary and starts a new Report before it ends, so
 * the reports keep repeating while the object runs.
 */
using UnityEngine;
using System.Collections;

public class HistoricalData : MonoBehaviour {
		private WWW www;
		private string urlReportHistoricalData = "http://api.roadstatus.example/apiVersioned/2/ReportHistoricalData.php";
		private int lastHour = -1;
		private string log = string.Empty;
		
		IEnumerator Start ()
		{
				// Gives the seconds left until the next multiple of 15 minutes. At 10:07:30 (36450
				// s), 36450 % 900 = 450, so it waits 450 s. Exactly on a boundary it waits a full
				// 900 s.
				int secondsToNextQuarterHour = 900 - (int)System.DateTime.Now.TimeOfDay.TotalSeconds%900;
				Debug.Log (secondsToNextQuarterHour+" "+System.DateTime.Now);
				yield return new WaitForSeconds (secondsToNextQuarterHour);
				StartCoroutine (Report ());
		}
	
		IEnumerator Report ()
		{
				log += "\nReporting historical data at "+System.DateTime.Now.ToString ();
				WWWForm form = new WWWForm ();
				form.AddField ("hrbtEastSpeed", TrafficReporter.hrbtEastSpeed);
				form.AddField ("hrbtWestSpeed", TrafficReporter.hrbtWestSpeed);
				form.AddField ("mmEastSpeed", TrafficReporter.mmEastSpeed);
				form.AddField ("mmWestSpeed", TrafficReporter.mmWestSpeed);
				form.AddField ("downtownEastSpeed", TrafficReporter.downtownEastSpeed);
				form.AddField ("downtownWestSpeed", TrafficReporter.downtownWestSpeed);
				form.AddField ("midtownEastSpeed", TrafficReporter.midtownEastSpeed);
				form.AddField ("midtownWestSpeed", TrafficReporter.midtownWestSpeed);
				form.AddField ("hrbtEastClosed", TrafficReporter.hrbtEastClosed);
				form.AddField ("hrbtWestClosed", TrafficReporter.hrbtWestClosed);
				form.AddField ("mmEastClosed", TrafficReporter.mmEastClosed);
				form.AddField ("mmWestClosed", TrafficReporter.mmWestClosed);
				form.AddField ("downtownEastClosed", TrafficReporter.downtownEastClosed);
				form.AddField ("downtownWestClosed", TrafficReporter.downtownWestClosed);
				form.AddField ("midtownEastClosed", TrafficReporter.midtownEastClosed);
				form.AddField ("midtownWestClosed", TrafficReporter.midtownWestClosed);

				www = new WWW (urlReportHistoricalData, form);
				yield return www;
				// error is null on success, so the response body is logged instead.
				log += "\n" + (www.error ?? www.text);
				Debug.Log (log);

				int secondsToNextQuarterHour = 900 - (int)System.DateTime.Now.TimeOfDay.TotalSeconds%900;
				Debug.Log (secondsToNextQuarterHour+" "+System.DateTime.Now);
				yield return new WaitForSeconds (secondsToNextQuarterHour);
				StartCoroutine (Report ());
		}
}
