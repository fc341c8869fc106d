/*
 * Seeds the test server by posting directly to its endpoints, starts the scene, then clicks
 * through the scene's wired buttons. The tests check the list rows built from server data, the
 * records the app saves, the prompt text, on-screen alerts and purchase preferences. Submit tests
 * share SubmitEvent or OpenMarket. Each starts a fresh scene and fills the form so that only one
 * field varies between cases.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The events board and the used-vehicle market, through the scene's wired buttons.</summary>
public class MarketTests : ServerTest
{
	/// <summary>
	/// Next year, so every seeded event date and listing end date is later than today whenever the
	/// tests run.
	/// </summary>
	static readonly int nextYear = DateTime.Now.Year + 1;

	static string Row(Component list, int row, string text)
	{
		// Reads the text of a named label under one row of a list. A missing row or label throws,
		// which fails the test.
		return list.transform.GetChild(row).FindChild(text).GetComponent<Text>().text;
	}

	[Fact]
	public void SavedEventsAndVehiclesAppearAsRows()
	{
		// Records are posted before StartScene, so the scene's first load already finds them on
		// the server.
		Post("http://www.app-server.example/events/SaveEvent.php", "eventYear", nextYear.ToString(), "eventMonth", "3", "eventDay", "7", "name", "Boat show", "details", "At the harbor");
		Post("http://www.app-server.example/usedvehicles/SaveUsedVehicle.php", "year", "2015", "make", "Ford", "model", "F-150", "vehicleDetails", "Low miles",
			"contactInfo", "757-555-0100", "endListingYear", nextYear.ToString(), "endListingMonth", "1", "endListingDay", "1");
		// This listing has a newline in its details, but only row 0 is checked below.
		Post("http://www.app-server.example/usedvehicles/SaveUsedVehicle.php", "year", "2009", "make", "Mazda", "model", "3", "vehicleDetails", "New tires\nOne owner",
			"contactInfo", "757-555-0199", "endListingYear", nextYear.ToString(), "endListingMonth", "2", "endListingDay", "1");
		Scene scene = StartScene();

		Click("QuestionMark");
		Click("EventsMenu");
		// One saved event gives exactly one row.
		Assert.Equal(1, scene.events.transform.childCount);
		// The date is shown as month/day/year with no zero padding.
		Assert.Equal("3/7/" + nextYear, Row(scene.events, 0, "Date"));
		Assert.Equal("Boat show", Row(scene.events, 0, "Name"));
		Assert.Equal("At the harbor", Row(scene.events, 0, "Details"));

		// NextEvents moves from the events list to the vehicle list. Row 0 is the Ford, which was
		// posted first and also ends first.
		Click("NextEvents");
		Assert.Equal(2, scene.vehicles.transform.childCount);
		Assert.Equal("2015 Ford F-150", Row(scene.vehicles, 0, "YearMakeModel"));
		Assert.Equal("757-555-0100", Row(scene.vehicles, 0, "ContactInfo"));
	}

	[Fact]
	public void NoEventsAndNoVehiclesGiveNoRows()
	{
		Scene scene = StartScene();
		Click("QuestionMark");
		Click("EventsMenu");
		Click("NextEvents");

		// With nothing on the server, both lists stay empty with no placeholder row.
		Assert.Equal(0, scene.events.transform.childCount);
		Assert.Equal(0, scene.vehicles.transform.childCount);
	}

	static Scene SubmitEvent(string name)
	{
		Scene scene = StartScene();
		Click("QuestionMark");
		Click("EventsMenu");
		scene.ui.EventDay.text = "4";
		scene.ui.EventMonth.text = "7";
		scene.ui.EventYear.text = nextYear.ToString();
		scene.ui.EventName.text = name;
		// Submits day 4, month 7 of next year with the given name.
		Click("SubmitEvent", 3);
		return scene;
	}

	[Fact]
	public void SubmittedEventIsSavedAndListed()
	{
		Scene scene = SubmitEvent("Fireworks");

		// The saved event carries the analytics id of this install.
		Assert.Equal(Analytics.uniqueID, Assert.Single(server.events)["id"]);
		Assert.Equal(string.Empty, scene.ui.EventName.text);
		// After a successful submit the name field is cleared and the prompt shows a running count
		// of submissions.
		Assert.Equal("Event submitted(1)", scene.ui.Prompt.text);
		Assert.Equal("Fireworks", Row(scene.events, 0, "Name"));
	}

	[Fact]
	public void EventWithoutANameIsNotCounted()
	{
		Scene scene = SubmitEvent(string.Empty);

		// With an empty name nothing reaches the server. The day field keeps its value and the
		// prompt stays blank.
		Assert.Empty(server.events);
		Assert.Equal("4", scene.ui.EventDay.text);
		Assert.Equal(string.Empty, scene.ui.Prompt.text);
	}

	[Fact]
	public void EventSubmittedOfflineAlertsAndKeepsItsFields()
	{
		// The app is offline, so the submit raises an alert and the form keeps everything that was
		// typed.
		Host.SetReachability(NetworkReachability.NotReachable);
		Scene scene = SubmitEvent("Fireworks");

		Assert.Contains("Alert: Submit failed!", Host.Screen());
		Assert.Equal("Fireworks", scene.ui.EventName.text);
		Assert.Equal(string.Empty, scene.ui.Prompt.text);
	}

	static Scene OpenMarket(string year)
	{
		Scene scene = StartScene();
		Click("QuestionMark");
		Click("MarketMenu");
		// The year is the only field that varies between the listing tests.
		scene.ui.Year.text = year;
		scene.ui.Make.text = "Honda";
		scene.ui.Model.text = "Civic";
		return scene;
	}

	[Fact]
	public void FreeListingIsSavedForThreeDaysAndListed()
	{
		Scene scene = OpenMarket("2012");
		Click("SubmitUsedVehicle", 3);

		var listing = Assert.Single(server.usedVehicles);
		// With no listing toggle on, the listing is free and ends three days from today. The
		// endListing value parses to midnight.
		Assert.Equal("free", listing["listingType"]);
		Assert.Equal(DateTime.Today.AddDays(3), DateTime.Parse(listing["endListing"]));
		Assert.Equal(string.Empty, scene.ui.Year.text);
		Assert.Equal("Vehicle submitted(1)", scene.ui.UsedVehiclePrompt.text);
		Assert.Equal("2012 Honda Civic", Row(scene.vehicles, 0, "YearMakeModel"));
	}

	[Fact]
	public void ListingWithoutAYearIsNotCounted()
	{
		Scene scene = OpenMarket(string.Empty);
		Click("SubmitUsedVehicle", 3);

		// An empty year stops the submit, leaves the other fields filled and shows no prompt.
		Assert.Empty(server.usedVehicles);
		Assert.Equal("Honda", scene.ui.Make.text);
		Assert.Equal(string.Empty, scene.ui.UsedVehiclePrompt.text);
	}

	[Fact]
	public void PaidListingNeedsAPurchase()
	{
		OpenMarket("2012");
		// The toggle named "1" selects the paid listing. Until purchases succeed, submitting
		// alerts and saves nothing.
		GameObject.Find("1").GetComponent<Toggle>().isOn = true;
		Click("SubmitUsedVehicle", 3);
		Assert.Contains("Alert: Purchase failed!", Host.Screen());
		Assert.Empty(server.usedVehicles);

		Prime31.IAP.SucceedPurchasesForTests();
		Click("SubmitUsedVehicle", 3);
		var listing = Assert.Single(server.usedVehicles);
		// After a successful purchase, the same click saves a 30-day listing ending 30 days from
		// today.
		Assert.Equal("30dayautolisting", listing["listingType"]);
		Assert.Equal(DateTime.Today.AddDays(30), DateTime.Parse(listing["endListing"]));
	}

	[Fact]
	public void FamousCarsIsBoughtToggledAndRestored()
	{
		StartScene();
		Click("QuestionMark");
		Click("BonusMenu");
		Click("FamousCarsButton");
		// Restoring before any purchase fails and leaves FamousCars false.
		Click("RestoreButton");
		Assert.Contains("Alert: Purchase failed!", Host.Screen());
		Assert.False(Prefs.GetBool("FamousCars"));

		Prime31.IAP.SucceedPurchasesForTests();
		Click("FamousCarsButton");
		Assert.True(Prefs.GetBool("FamousCars") && Prefs.GetBool("FamousCarsOn"));
		// A second click on the bought feature switches it off, without buying again, and alerts.
		Click("FamousCarsButton");
		Assert.False(Prefs.GetBool("FamousCarsOn"));
		Assert.Contains("Alert: Toggle Famous Cars / Famous Cars Off!", Host.Screen());

		// Clearing all prefs and then restoring sets both flags again.
		PlayerPrefs.DeleteAll();
		Click("RestoreButton");
		Assert.True(Prefs.GetBool("FamousCars") && Prefs.GetBool("FamousCarsOn"));
	}
}
