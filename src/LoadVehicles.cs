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
                    UsedVehicleListing l = new UsedVehicleListing();
                    l.year = responses[i];
                    l.make = responses[i + 1];
                    l.model = responses[i + 2];
                    l.vehicleDetails = responses[i + 3];
                    l.contactInfo = responses[i + 4];
                    usedVehicleListings.Add(l);
                }
            }
        }
        int k = 0;
		foreach(var listing in usedVehicleListings) {
            var go = (GameObject)Instantiate(UsedVehicleListingPrefab,UsedVehicleListingPrefab.transform.position, UsedVehicleListingPrefab.transform.rotation);
			usedVehiclePrefabs.Add(go);
			go.transform.SetParent(this.transform);
            go.transform.localPosition = new Vector3(0f, k * -300, 0f);
            var t1 = go.transform.FindChild("YearMakeModel").GetComponent<UnityEngine.UI.Text>();
            t1.text = listing.year + " " + listing.make + " " + listing.model;
			var t2 = go.transform.FindChild("VehicleDetails").GetComponent<UnityEngine.UI.Text>();
			t2.text = listing.vehicleDetails;
			var t3 = go.transform.FindChild("ContactInfo").GetComponent<UnityEngine.UI.Text>();
			t3.text = listing.contactInfo;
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
