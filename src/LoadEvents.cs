/*
 * Downloads event listings as plain text and builds one UI entry per listing under this object.
 * The reply is read as repeating groups of three lines: end time, name and details. Parsed
 * listings and spawned entries live in static lists, so each reload first destroys the earlier
 * entries and empties both lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class LoadEvents : MonoBehaviour
{
	public GameObject EventListingPrefab;

	private string urlGetEvents = "http://www.game-server.example/events/GetEvents.php";
	private static List<EventListing> eventListings = new List<EventListing>();
	private static List<GameObject> eventPrefabs = new List<GameObject>();

	void OnEnable() {
		// Skips loading during the first two seconds after a level loads.
		if (Time.timeSinceLevelLoad > 2)
			StartCoroutine(DoLoadEvents());
	}

	public IEnumerator DoLoadEvents() {
		eventListings.Clear();
		
		foreach (GameObject obj in eventPrefabs) {
			Destroy(obj);
		}
		eventPrefabs.Clear();
		
		WWW www = new WWW(urlGetEvents);
		yield return www;
		
		Debug.Log(www.text);
		if (www.error == null && !www.text.Contains("No events!")) {
			
			string[] rows = www.text.Split("\n"[0]);
			// Steps three rows at a time; a blank first row, such as the empty piece after a
			// trailing newline, skips that group.
			for (int x = 0; x < rows.Length; x += 3) {
				if (rows[x] != string.Empty) {
					EventListing eventListing = new EventListing();
					
					// If the date line does not match this exact format, ParseExact throws and the
					// coroutine stops.
					eventListing.endListing = DateTime.ParseExact(rows[x], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);					
					eventListing.name = rows[x + 1];
					eventListing.details = rows[x + 2];
					
					eventListings.Add(eventListing);
				}
			}
		}
		
		int i = 0;
		foreach (EventListing eventListing in eventListings) {
			GameObject eventObj = (GameObject) Instantiate(EventListingPrefab, EventListingPrefab.transform.position, EventListingPrefab.transform.rotation);
			eventPrefabs.Add(eventObj);

			eventObj.transform.SetParent(transform);
			// Stacks entries downward 300 units apart in local space, so the third entry sits at y
			// = -600.
			eventObj.transform.localPosition = new Vector3(0, i * -300, 0);
			Text dateText = eventObj.transform.FindChild("Date").GetComponent<Text>();
			// Shows the end date as month/day/year with no zero padding.
			dateText.text = eventListing.endListing.Month + "/" + eventListing.endListing.Day + "/" + eventListing.endListing.Year;
			Text nameText = eventObj.transform.FindChild("Name").GetComponent<Text>();
			nameText.text = eventListing.name;
			Text detailsText = eventObj.transform.FindChild("Details").GetComponent<Text>();
			detailsText.text = eventListing.details;

			i++;
		}
	}
}
public class EventListing {
	public DateTime endListing;
	public string name;
	public string details;
}
