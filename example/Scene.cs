/*
 * Builds the app's object tree in code. A Canvas holds UIManager's paired Sprites and UI panels,
 * each window's buttons, input fields and lists, and the traffic map's label and meter for each
 * direction, while GPS, HistoricalData and NetConnection sit at the root. The fields an inspector
 * would set are then filled in on these components. Add creates a named GameObject, parents it and
 * adds one component; Panel, Field, Prefab and Blank build on it. Program's commands find objects
 * by these names through GameObject.Find, so renaming an object changes what a command can target.
 */
using UnityEngine;
using UnityEngine.UI;
using DynamicTextManager;

/// <summary>
/// Does the part of Unity's scene: builds the app's objects with the real src/ components and sets
/// their inspector fields. Missing art is a blank placeholder.
/// </summary>
public class Scene
{
	/// <summary>
	/// Index i ties traffic.labels[i] and traffic.meters[i] to one direction, and names their
	/// objects, e.g. "MMWestLabel" and "MMWestMeter".
	/// </summary>
	public static readonly string[] directions = { "HRBTEast", "HRBTWest", "MMEast", "MMWest", "DowntownEast", "DowntownWest", "MidtownEast", "MidtownWest" };
	/// <summary>
	/// levelSprites[i] gets a placeholder named after levels[i], so the screen tells the levels
	/// apart by sprite name, e.g. "heavy(1x1)".
	/// </summary>
	public static readonly string[] levels = { "none", "light", "medium", "heavy", "stopped" };

	public UIManager ui;
	public TrafficManager traffic;
	public LoadEvents events;
	public LoadVehicles vehicles;
	public Sponsor sponsor;
	public GPS gps;
	public WebImageTest webImage;

	public Scene()
	{
		// The canvas has no component; it is only the parent that the panels and theme objects
		// hang from.
		GameObject canvas = new GameObject("Canvas");
		// UIManager sits at the root, so hiding a panel never makes it inactive.
		ui = Add<UIManager>("UIManager", null);
		ui.TrafficSprites = Panel("TrafficSprites", canvas);
		ui.TrafficUI = Panel("TrafficUI", canvas);
		ui.MenuSprites = Panel("MenuSprites", canvas);
		ui.MenuUI = Panel("MenuUI", canvas);
		ui.InfoSprites = Panel("InfoSprites", canvas);
		ui.InfoUI = Panel("InfoUI", canvas);
		ui.EventsSprites = Panel("EventsSprites", canvas);
		ui.EventsUI = Panel("EventsUI", canvas);
		ui.UsedVehiclesSprites = Panel("UsedVehiclesSprites", canvas);
		ui.UsedVehiclesUI = Panel("UsedVehiclesUI", canvas);
		ui.SocialSprites = Panel("SocialSprites", canvas);
		ui.SocialUI = Panel("SocialUI", canvas);
		ui.BonusSprites = Panel("BonusSprites", canvas);
		ui.BonusUI = Panel("BonusUI", canvas);

		// Traffic map: a label and a meter for each tunnel direction, and the sponsor banner.
		ui.QuestionMark = Add<Button>("QuestionMark", ui.TrafficUI);
		traffic = Add<TrafficManager>("TrafficManager", ui.TrafficUI);
		// The loops write by index, so levelSprites must already have room for five entries, and
		// labels and meters for eight.
		for (int i = 0; i < levels.Length; i++)
			traffic.levelSprites[i] = Blank(levels[i]);
		for (int i = 0; i < directions.Length; i++)
		{
			traffic.labels[i] = Add<Text>(directions[i] + "Label", ui.TrafficUI);
			traffic.meters[i] = Add<SpriteRenderer>(directions[i] + "Meter", ui.TrafficSprites);
		}
		sponsor = Add<Sponsor>("Sponsor", ui.TrafficSprites);
		// Sponsor gets its SpriteRenderer as a second component on the same object.
		sponsor.gameObject.AddComponent<SpriteRenderer>();
		sponsor.click = true;
		ButtonSprite help = Add<ButtonSprite>("HelpSprite", ui.TrafficSprites);
		// The collider is what lets "click HelpSprite" reach it through Host.Tap, since it has no
		// Button.
		help.gameObject.AddComponent<BoxCollider2D>();
		help.messageObject = ui.gameObject;
		help.message = "QuestionMark_Click";

		// These menu buttons get no listener here; they exist so that they can be found and shown
		// by name.
		foreach (string name in new[] { "BackMenu", "RegisterMenu", "EventsMenu", "MarketMenu", "SocialMenu", "BonusMenu", "Quit" })
			Add<Button>(name, ui.MenuUI);

		// Register window, with the panels shown by the stored email and opt-out.
		ui.NextInfo = Add<Button>("NextInfo", ui.InfoUI);
		ui.BackInfo = Add<Button>("BackInfo", ui.InfoUI);
		GameObject registered = Add<DisplayIfRegistered>("Registered", ui.InfoUI).gameObject;
		// The Image and the Text child make this panel visible in Host.Screen while it is active.
		registered.AddComponent<Image>();
		Add<Text>("RegisteredText", registered).text = "Registered, thank you!";
		DisplayIfOptOut optOut = Add<DisplayIfOptOut>("OptIn", ui.InfoUI);
		optOut.display = Display.Hide;
		optOut.gameObject.AddComponent<Image>();
		Add<Text>("OptInText", optOut.gameObject).text = "Share your speed to help other drivers";

		// Events window.
		ui.NextEvents = Add<Button>("NextEvents", ui.EventsUI);
		ui.BackEvents = Add<Button>("BackEvents", ui.EventsUI);
		ui.SubmitEvent = Add<Button>("SubmitEvent", ui.EventsUI);
		ui.SubmitEventText = Add<Text>("SubmitEventText", ui.SubmitEvent.gameObject);
		ui.Prompt = Add<Text>("Prompt", ui.EventsUI);
		ui.EventDay = Field("EventDay", ui.EventsUI);
		ui.EventMonth = Field("EventMonth", ui.EventsUI);
		ui.EventYear = Field("EventYear", ui.EventsUI);
		ui.EventName = Field("EventName", ui.EventsUI);
		ui.EventDetails = Field("EventDetails", ui.EventsUI);
		events = Add<LoadEvents>("EventList", ui.EventsUI);
		// The scroll speed is Screen.dpi, which is 160 under this host.
		Scroll scroll = events.gameObject.AddComponent<Scroll>();
		scroll.y = true;
		scroll.speed = Screen.dpi;
		// The row prefab gets Date, Name and Details Text children for LoadEvents to fill.
		events.EventListingPrefab = Prefab("EventListing", "Date", "Name", "Details");

		// Used vehicles window; the toggles' names are the listing times.
		ui.NextUsedVehicles = Add<Button>("NextUsedVehicles", ui.UsedVehiclesUI);
		ui.BackUsedVehicles = Add<Button>("BackUsedVehicles", ui.UsedVehiclesUI);
		ui.SubmitUsedVehicle = Add<Button>("SubmitUsedVehicle", ui.UsedVehiclesUI);
		ui.SubmitUsedVehicleText = Add<Text>("SubmitUsedVehicleText", ui.SubmitUsedVehicle.gameObject);
		ui.UsedVehiclePrompt = Add<Text>("UsedVehiclePrompt", ui.UsedVehiclesUI);
		ui.Year = Field("Year", ui.UsedVehiclesUI);
		ui.Make = Field("Make", ui.UsedVehiclesUI);
		ui.Model = Field("Model", ui.UsedVehiclesUI);
		ui.VehicleDetails = Field("VehicleDetails", ui.UsedVehiclesUI);
		ui.ContactInfo = Field("ContactInfo", ui.UsedVehiclesUI);
		ui.ListTime = Add<ToggleGroup>("ListTime", ui.UsedVehiclesUI);
		// Four toggles named "0" to "3" share the ListTime group, and only the first starts on;
		// "toggle 2" picks the third.
		for (int i = 0; i < 4; i++)
		{
			Toggle toggle = Add<Toggle>(i.ToString(), ui.ListTime.gameObject);
			toggle.group = ui.ListTime;
			toggle.isOn = i == 0;
		}
		vehicles = Add<LoadVehicles>("VehicleList", ui.UsedVehiclesUI);
		vehicles.UsedVehicleListingPrefab = Prefab("UsedVehicleListing", "YearMakeModel", "VehicleDetails", "ContactInfo");

		// Social and bonus windows; the Famous Cars buttons are wired in the inspector.
		ui.NextSocial = Add<Button>("NextSocial", ui.SocialUI);
		ui.BackSocial = Add<Button>("BackSocial", ui.SocialUI);
		Link link = Add<Link>("Facebook", ui.SocialSprites);
		link.link = "https://www.facebook.com/";
		// The collider lets a tap through Host.Tap reach the link, which has no Button.
		link.gameObject.AddComponent<BoxCollider2D>();
		ui.NextBonus = Add<Button>("NextBonus", ui.BonusUI);
		ui.BackBonus = Add<Button>("BackBonus", ui.BonusUI);
		// These two listeners are wired here in code; the other buttons get none in this scene.
		Add<Button>("FamousCarsButton", ui.BonusUI).onClick.AddListener(ui.BuyFamousCars);
		Add<Button>("RestoreButton", ui.BonusUI).onClick.AddListener(ui.Restore);

		// GPS, HistoricalData and NetConnection stay at the root, so hiding a window's panel never
		// stops their Update.
		gps = Add<GPS>("GPS", null);
		Add<HistoricalData>("HistoricalData", null);
		Add<NetConnection>("NetConnection", null);

		// Day/night theme and fades.
		Add<Image>("Background", canvas).gameObject.AddComponent<DayNightImage>();
		Add<Image>("Header", canvas).gameObject.AddComponent<DayNightImageSimple>();
		DayNightImageSwitch logo = Add<Image>("Logo", canvas).gameObject.AddComponent<DayNightImageSwitch>();
		logo.dayImage = Blank("logo-day");
		logo.nightImage = Blank("logo-night");
		// The logo starts on the day sprite before any day/night switch runs.
		logo.GetComponent<Image>().sprite = logo.dayImage;
		SpriteRenderer skylineRenderer = Add<SpriteRenderer>("Skyline", ui.TrafficSprites);
		DayNightSprite skyline = skylineRenderer.gameObject.AddComponent<DayNightSprite>();
		skylineRenderer.sprite = Blank("skyline-day");
		// The day texture is the one the renderer already shows, so the skyline starts in day
		// mode.
		skyline.dayImage = skylineRenderer.sprite.texture;
		skyline.nightImage = Blank("skyline-night").texture;
		DayNightText title = Add<Text>("Title", canvas).gameObject.AddComponent<DayNightText>();
		// The title starts in the component's own day colour.
		title.GetComponent<Text>().color = title.dayColor;
		Add<DayNightButtonText>("ButtonText", canvas);
		ui.EventName.gameObject.AddComponent<DayNightInputFieldText>();
		ui.EventName.gameObject.AddComponent<DayNightInputFieldPlaceholder>();
		Add<DynamicText>("Clock", canvas).gameObject.AddComponent<TimeColorText>();
		// TapHint fades in steps of 0.05 alpha every 0.1 s after a 3 s delay, and is deactivated
		// once invisible.
		FadeImage fadeImage = Add<Image>("TapHint", canvas).gameObject.AddComponent<FadeImage>();
		fadeImage.timeStep = 0.1f;
		fadeImage.alphaStep = 0.05f;
		fadeImage.delay = 3;
		fadeImage.deactivateOnInvisible = true;
		// Glow oscillates between alpha 0.3 and 0.9.
		FadeSprite fadeSprite = Add<SpriteRenderer>("Glow", ui.TrafficSprites).gameObject.AddComponent<FadeSprite>();
		fadeSprite.timeStep = 0.1f;
		fadeSprite.alphaStep = 0.05f;
		fadeSprite.alphaLow = 0.3f;
		fadeSprite.alphaHigh = 0.9f;
		fadeSprite.oscillate = true;
		FadeInOut pulse = Add<SpriteRenderer>("Pulse", ui.TrafficSprites).gameObject.AddComponent<FadeInOut>();
		pulse.timeStep = 0.2f;
		pulse.alphaStep = 0.1f;
		pulse.alphaLow = 0.2f;
		pulse.alphaHigh = 1;

		webImage = Add<WebImageTest>("Webcam", null);
		// The GUITexture makes the screen report the loaded image's size, e.g. "texture 640x480".
		webImage.gameObject.AddComponent<GUITexture>();
	}

	/// <summary>
	/// With a null parent the object stays at the root; the new() constraint matches the host's
	/// component creation.
	/// </summary>
	public static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent.transform);
		return g.AddComponent<T>();
	}

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject panel = new GameObject(name);
		// Unlike Add, this has no null check, so the parent must exist.
		panel.transform.SetParent(parent.transform);
		return panel;
	}

	static InputField Field(string name, GameObject parent)
	{
		InputField field = Add<InputField>(name, parent);
		// Host.Screen skips children of an InputField, so only the field's own "[text]" appears,
		// not these Text children.
		field.textComponent = Add<Text>("Text", field.gameObject);
		field.placeholder = Add<Text>("Placeholder", field.gameObject);
		return field;
	}

	/// <summary>A row prefab holding a Text child of each name.</summary>
	static GameObject Prefab(string name, params string[] texts)
	{
		// Host.Prefab marks the row as an asset before its Text children are added under it.
		GameObject prefab = Host.Prefab(new GameObject(name));
		foreach (string text in texts)
			Add<Text>(text, prefab);
		return prefab;
	}

	static Sprite Blank(string name)
	{
		// Each placeholder is a 1x1 texture, so its sprite name is the given name plus "(1x1)",
		// e.g. "logo-day(1x1)".
		return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}
}
