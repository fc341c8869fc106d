/*
 * Downloads used-vehicle listings as newline-separated text and shows each as a copy of
 * UsedVehicleListingPrefab stacked under this object. DoLoadVehicles empties the static lists,
 * destroys earlier copies, waits for the request, reads five lines per listing into
 * UsedVehicleListing objects, then fills one copy per listing. OnEnable starts a load only once
 * more than two seconds have passed since the level loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadVehicles : MonoBehaviour {

    public GameObject UsedVehicleListingPrefab;
    string urlGetUsedVehicles = "http://www.app-server.example/usedvehicles/GetUsedVehicles.php";

    void OnEnable() {
        if(Time.timeSinceLevelLoad > 2f) {
            StartCoroutine(DoLoadVehicles());
        }
    }

    /// <summary>
    /// Static, so every LoadVehicles shares them, and a load from any instance destroys the copies
    /// made by another.
    /// </summary>
    static List<UsedVehicleListing> usedVehicleListings = new List<UsedVehicleListing>();
    static List<GameObject> usedVehiclePrefabs = new List<GameObject>();

    public IEnumerator DoLoadVehicles() {
        usedVehicleListings.Clear();
        foreach(var go in usedVehiclePrefabs) {
            Destroy(go);
        }
        usedVehiclePrefabs.Clear();
		WWW www = new WWW(urlGetUsedVehicles);
        yield return www;
        Debug.Log(www.text);
        if(www.error == null && !www.text.Contains("No used vehicles!")) {
            var responses = www.text.Split("\n"[0]);
            for(int i = 0; i + 4 < responses.Length; i+=5) {
                if(responses[i] != string.Empty) {
                    UsedVehicleListing listing = new UsedVehicleListing();
                    listing.year = responses[i];
                    listing.make = responses[i + 1];
                    listing.model = responses[i + 2];
                    listing.vehicleDetails = responses[i + 3];
                    listing.contactInfo = responses[i + 4];
                    usedVehicleListings.Add(listing);
                }
            }
        }
        int k = 0;
		foreach(var listing in usedVehicleListings) {
            var go = (GameObject)Instantiate(UsedVehicleListingPrefab,UsedVehicleListingPrefab.transform.position, UsedVehicleListingPrefab.transform.rotation);
			usedVehiclePrefabs.Add(go);
			go.transform.SetParent(this.transform);
            // Each copy sits 300 units below the previous one, so the third listing (k = 2) is at
            // y = -600.
            go.transform.localPosition = new Vector3(0f, k * -300, 0f);
            var yearMakeModelText = go.transform.FindChild("YearMakeModel").GetComponent<UnityEngine.UI.Text>();
            yearMakeModelText.text = listing.year + " " + listing.make + " " + listing.model;
			var vehicleDetailsText = go.transform.FindChild("VehicleDetails").GetComponent<UnityEngine.UI.Text>();
			vehicleDetailsText.text = listing.vehicleDetails;
			var contactInfoText = go.transform.FindChild("ContactInfo").GetComponent<UnityEngine.UI.Text>();
			contactInfoText.text = listing.contactInfo;
			k++;
        }
    }
}
public class UsedVehicleListing {
    public DateTime endListing;
    public string year;
    public string make;
    public string model;
    public string vehicleDetails;
    public string contactInfo;
    public string listingType;
}
