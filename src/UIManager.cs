/*
 * Switches the app between its screens, sends event and used-vehicle submissions to a server, and
 * handles in-app purchases through Prime31's IAP calls. Start registers the products and the
 * Google billing purchase events, then wires each scene Button to the public method named after it
 * plus "_Click" and leaves only the traffic screen showing. Each screen is a pair of GameObjects,
 * sprites and UI, and every handler hides one pair and shows another. Free vehicle listings are
 * posted at once, while paid ones go through a purchase whose success event posts the form, and
 * after any successful post the matching list is reloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.Collections;
using System.Reflection; 
using Prime31;
using System.Linq;

public class UIManager : MonoBehaviour {

	public GameObject TrafficSprites;
	public GameObject TrafficUI;
	public GameObject MenuSprites;
	public GameObject MenuUI;
	public GameObject InfoSprites;
	public GameObject InfoUI;
	public GameObject EventsSprites;
	public GameObject EventsUI;
	public GameObject UsedVehiclesSprites;
	public GameObject UsedVehiclesUI;
	public GameObject SocialSprites;
	public GameObject SocialUI;
	public GameObject BonusSprites;
	public GameObject BonusUI;
	
	
	public Button QuestionMark;
	public Button NextInfo;
	public Button BackInfo;
	
	public Button NextEvents;
	public Button BackEvents;
	
	public Button SubmitEvent;
	public Text SubmitEventText;
	public Text Prompt;
	public InputField EventDay;
  public InputField EventMonth;
  public InputField EventYear;
  public InputField EventName;
  public InputField EventDetails;

	public Button NextUsedVehicles;
	public Button BackUsedVehicles;
	
	public Button SubmitUsedVehicle;
	public Text SubmitUsedVehicleText;
	public Text UsedVehiclePrompt;
  public InputField Year;
  public InputField Make;
  public InputField Model;
  public InputField VehicleDetails;
  public InputField ContactInfo;
  public ToggleGroup ListTime;

  public Button NextSocial;
  public Button BackSocial;
  
	public Button NextBonus;
	public Button BackBonus;

    public static bool interactive;
    private string urlRegisterEvent = "http://www.app-server.example/events/SaveEvent.php";
    private string urlRegisterUsedVehicle = "http://www.app-server.example/usedvehicles/SaveUsedVehicle.php";
    /// <summary>
    /// Successful submissions of each kind during this session, shown in the prompt text; nothing
    /// here resets them.
    /// </summary>
    private int eventSubmissionCount;
    private int vehicleSubmissionCount;
    
    /// <summary>
    /// Set by Start, so it refers to the last UIManager whose Start ran and is null before that.
    /// </summary>
    public static UIManager instance;
	// Use this for initialization

	IEnumerator Start () {
		instance = this;
		
		string key = "your public key from the Android developer portal here";
        key = "YOUR_ANDROID_PUBLIC_KEY";
        Prime31.IAP.init(key);
        // The Android SKUs list the same five products as the iOS ids, in the same order, each
        // with the package prefix that BuyCoroutine adds and purchaseSuccessfulEvent strips.
        var androidSkus = new string[] { "com.melvero.famouscars",
            "com.melvero.30dayautolisting","com.melvero.90dayautolisting","com.melvero.tillsellsautolisting",
          "com.melvero.annualmember"};
        var iosProductIds = new string[] { "FamousCars",
            "30dayautolisting","90dayautolisting","tillsellsautolisting",
          "annualmember"};
        // The product data callback only logs what comes back; nothing here waits for it before
        // purchases can start.
        Prime31.IAP.requestProductData(iosProductIds, androidSkus, productList =>
        {
            Debug.Log("Product list received");
            Utils.logObject(productList);
        });
        
        // Success and failure of Google billing purchases arrive through these events, while the
        // purchase calls' own callbacks only log.
        Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSuccessfulEvent;
        Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

        // Everything after this yield runs on a later frame, after this Start call has returned.
        yield return new WaitForSeconds(0);
        // FindObjectsOfType returns only active objects, so wiring has to come before the screens
        // are hidden below; a button whose object is inactive at this point gets no listener.
        foreach (Button b in FindObjectsOfType<Button>())
            foreach (MethodInfo mi in GetType().GetMethods())
                AddListener(b, mi);
        // Leaves the traffic screen as the only visible one.
        BonusUI.SetActive(false);
        BonusSprites.SetActive(false);
        SocialUI.SetActive(false);
        SocialSprites.SetActive(false);
        UsedVehiclesUI.SetActive(false);
        UsedVehiclesSprites.SetActive(false);
        EventsUI.SetActive(false);
        EventsSprites.SetActive(false);
        InfoUI.SetActive(false);
        InfoSprites.SetActive(false);
        MenuUI.SetActive(false);
        MenuSprites.SetActive(false);
        TrafficSprites.SetActive(true);
        TrafficUI.SetActive(true);
		
		SubmitEventText.text = "Submit Event!";
		SubmitUsedVehicleText.text = "Submit Vehicle!";
		
	}
	/// <summary>
	/// Links a button to a method by name: the method name with "_Click" removed must equal the
	/// button's GameObject name, e.g. QuestionMark_Click matches a button named QuestionMark. The
	/// listener calls the method through Invoke with a zero delay, so it runs by name on this
	/// object rather than as a direct call, and any public method whose stripped name equals a
	/// button name, even one without the suffix, is wired.
	/// </summary>
	public void AddListener(Button b, MethodInfo mi) {
		if(mi.Name.Replace("_Click", string.Empty) == b.name) {
			string methodName = mi.Name;
			b.onClick.AddListener(() => {Invoke(methodName,0f);});
		}
	}
	
	public void Reset() {
    }
	
	//PRESSED QUIT
	public void Quit_Click () {
		Application.Quit();
	}

	/// <summary>
	/// These handlers have no direct callers in this code; they are reached only through
	/// AddListener, so renaming a method or its button silently drops the link.
	/// </summary>
	public void QuestionMark_Click() {
        TrafficSprites.SetActive(false);
        TrafficUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}

	public void BackMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        TrafficSprites.SetActive(true);
        TrafficUI.SetActive(true);
	}
	
	public void RegisterMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        InfoSprites.SetActive(true);
        InfoUI.SetActive(true);
	}
	
	public void EventsMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        EventsSprites.SetActive(true);
        EventsUI.SetActive(true);
	}
	
	public void MarketMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        UsedVehiclesSprites.SetActive(true);
        UsedVehiclesUI.SetActive(true);
	}

	public void SocialMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        SocialSprites.SetActive(true);
        SocialUI.SetActive(true);
	}

	public void BonusMenu_Click() {
        MenuSprites.SetActive(false);
        MenuUI.SetActive(false);
        BonusSprites.SetActive(true);
        BonusUI.SetActive(true);
	}

	// Register Window
	public void BackInfo_Click() {
        InfoSprites.SetActive(false);
        InfoUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}
	/// <summary>
	/// The Next buttons cycle Info, Events and UsedVehicles in that order and back to Info, while
	/// every Back button returns to the menu.
	/// </summary>
	public void NextInfo_Click() {
        InfoSprites.SetActive(false);
        InfoUI.SetActive(false);
        EventsUI.SetActive(true);
        EventsSprites.SetActive(true);
	
	}
	
	//Events Window
	public void BackEvents_Click() {
        EventsSprites.SetActive(false);
        EventsUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}
	public void NextEvents_Click() {
        EventsSprites.SetActive(false);
        EventsUI.SetActive(false);
        UsedVehiclesSprites.SetActive(true);
        UsedVehiclesUI.SetActive(true);
	}
	
	// Used Vehicles
	public void BackUsedVehicles_Click() {
        UsedVehiclesSprites.SetActive(false);
        UsedVehiclesUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}
	public void NextUsedVehicles_Click() {
        UsedVehiclesSprites.SetActive(false);
        UsedVehiclesUI.SetActive(false);
        InfoSprites.SetActive(true);
        InfoUI.SetActive(true);
	}
	public void BackSocial_Click() {
        SocialSprites.SetActive(false);
        SocialUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}
	/// <summary>
	/// Social leads to Bonus, and Bonus leads back to the traffic screen.
	/// </summary>
	public void NextSocial_Click() {
        SocialSprites.SetActive(false);
        SocialUI.SetActive(false);
        BonusSprites.SetActive(true);
        BonusUI.SetActive(true);
	}
	public void BackBonus_Click() {
        BonusSprites.SetActive(false);
        BonusUI.SetActive(false);
        MenuSprites.SetActive(true);
        MenuUI.SetActive(true);
	}
	public void NextBonus_Click() {
        BonusSprites.SetActive(false);
        BonusUI.SetActive(false);
        TrafficSprites.SetActive(true);
        TrafficUI.SetActive(true);
    }
    
    public void SubmitEvent_Click() {
        Debug.Log("SubmitEvent_Click()");
        StartCoroutine(DoSubmitEvent());
    }
    
    /// <summary>
    /// Posts the event fields, the stored email and the analytics id while a loading overlay is
    /// shown. A reply with no error and a non-empty body counts as success: the inputs are cleared,
    /// the counter shown in Prompt rises and the event list reloads. A reply with no error but an
    /// empty body leaves the inputs as they were and shows no alert.
    /// </summary>
    IEnumerator DoSubmitEvent() {
        Debug.Log("DoSubmitEvent()");
        WWWForm form = new WWWForm();
        Debug.Log(EventYear.text + "-" + EventMonth.text + "-" + EventDay.text);
        form.AddField("eventMonth",EventMonth.text);
        form.AddField("eventDay",EventDay.text);
        form.AddField("eventYear",EventYear.text);
        form.AddField("name",EventName.text);
        form.AddField("details",EventDetails.text);
        form.AddField("email",PlayerPrefs.GetString("email"));
        form.AddField("id",Analytics.uniqueID);
        CrossEtcetera.LoadingShow(new string[] {"Loading...","Just a moment."});
        WWW www = new WWW(urlRegisterEvent,form);
		yield return www;
		CrossEtcetera.LoadingHide();
        Debug.Log(www.text);
        if(www.error == null && www.text != string.Empty) {
            EventMonth.text = string.Empty;
            EventDay.text = string.Empty;
            EventYear.text = string.Empty;
            EventName.text = string.Empty;
            EventDetails.text = string.Empty;
            SubmitEventText.text = "Event Submitted!";
            Debug.Log(www.text);
            eventSubmissionCount++;
            Prompt.text = "Event submitted(" + eventSubmissionCount + ")";
            // The reload coroutine is started on this UIManager, so it runs under this object's
            // lifetime, not that of the LoadEvents object it was found on.
            var loadEvents = FindObjectOfType<LoadEvents>();
            StartCoroutine(loadEvents.DoLoadEvents());
            SubmitEventText.text = "Submit Event!";
        } else if(www.error != null) {
            CrossEtcetera.Alert(new string[] {"Submit failed!", "Something went wrong!", "OK"});
        }
    }

    public void SubmitUsedVehicle_Click() {
        Debug.Log("SubmitUsedVehicle_Click()\n");
        Debug.Log(ListTime.ActiveToggles().FirstOrDefault().name);
        // The name of the first active toggle picks the listing: "0" posts a free listing at once,
        // "1" to "3" start a purchase whose product name matches a listing type in
        // DoSubmitUsedVehicle, and any other name does nothing.
        switch(ListTime.ActiveToggles().FirstOrDefault().name) {
            case "0":
                StartCoroutine(DoSubmitUsedVehicle("free"));
                break;
            case "1":
                Buy("30dayautolisting");
                break;
            case "2":
                Buy("90dayautolisting");
                break;
            case "3":
                Buy("tillsellsautolisting");
                break;
        }
    }


    public void Buy(string product) {
        StartCoroutine(BuyCoroutine(product));
    }

    /// <summary>
    /// Buys a consumable product, which can be bought more than once; the callback only logs, and
    /// the form is posted from purchaseSuccessfulEvent.
    /// </summary>
    IEnumerator BuyCoroutine(string product) {
        yield return new WaitForSeconds(0);
        string productId = "com.melvero." + product;
        Prime31.IAP.purchaseConsumableProduct(productId, (didSucceed, error) =>
        {
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);
            if (!didSucceed)
            {
                Debug.Log("purchase error: " + error);
            }
        });
    }

    

    /// <summary>
    /// Only the famous cars product is acted on when restored; it sets both flags, so the feature
    /// comes back owned and switched on.
    /// </summary>
    public void Restore() {
        Debug.Log("Restore!");
        Prime31.IAP.restoreCompletedTransactions(productId => {
            if(productId == "com.melvero.famouscars") {
                Prefs.SetBool("FamousCars", true);
                Prefs.SetBool("FamousCarsOn", true);
            }
        });
    }

    /// <summary>
    /// Runs on every successful Google purchase. For a listing product the prefix is stripped to
    /// give the listing type, e.g. a product id ending in 90dayautolisting posts the form with a
    /// 90-day end date. The success alert shows for any product.
    /// </summary>
    void purchaseSuccessfulEvent(GooglePurchase purchase) {
        if(purchase.productId == "com.melvero.famouscars") {
            Prefs.SetBool("FamousCars", true);
            Prefs.SetBool("FamousCarsOn", true);
        }
        if(purchase.productId.Contains("autolisting")) {
            StartCoroutine(DoSubmitUsedVehicle(purchase.productId.Replace("com.melvero.", string.Empty)));
        }
        CrossEtcetera.Alert(new string[] {"Purchase successful!", "Have a nice day!", "OK"});
    }

    /// <summary>
    /// Both arguments are ignored; the user sees one generic alert.
    /// </summary>
    void purchaseFailedEvent(string error, int response) {
        CrossEtcetera.Alert(new string[] {"Purchase failed!", "Something went wrong!", "OK"});
    }

    /// <summary>
    /// Posts the vehicle fields with the listing type and an end date sent as separate day, month
    /// and year fields. Free listings end 3 days from now, the 30- and 90-day types after that many
    /// days, and tillsellsautolisting after 3 years; a free listing submitted on 30 January gives 2
    /// February. A type not in the switch is sent with no end date. Replies are handled as in
    /// DoSubmitEvent, with the vehicle list reloaded through LoadVehicles.
    /// </summary>
    IEnumerator DoSubmitUsedVehicle(string ListingType) {
        Debug.Log("DoSubmitUsedVehicle()");
        WWWForm form = new WWWForm();
        Debug.Log(Year.text + " " + Make.text + " " + Model.text + "\n" + VehicleDetails.text + "\n" + ContactInfo.text);        
        form.AddField("year",Year.text);
        form.AddField("make",Make.text);
        form.AddField("model",Model.text);
        form.AddField("vehicleDetails",VehicleDetails.text);
        form.AddField("contactInfo",ContactInfo.text); 
        form.AddField("listingType",ListingType);
        form.AddField("email",PlayerPrefs.GetString("email"));
        form.AddField("id",Analytics.uniqueID);
        switch(ListingType) {
            case "free":
                form.AddField("endListingDay",DateTime.Now.AddDays(3).Day.ToString());
                form.AddField("endListingMonth",DateTime.Now.AddDays(3).Month.ToString());
                form.AddField("endListingYear",DateTime.Now.AddDays(3).Year.ToString());
                break;
            case "30dayautolisting":
                form.AddField("endListingDay",DateTime.Now.AddDays(30).Day.ToString());
                form.AddField("endListingMonth",DateTime.Now.AddDays(30).Month.ToString());
                form.AddField("endListingYear",DateTime.Now.AddDays(30).Year.ToString());
                break;
            case "90dayautolisting":
                form.AddField("endListingDay",DateTime.Now.AddDays(90).Day.ToString());
                form.AddField("endListingMonth",DateTime.Now.AddDays(90).Month.ToString());
                form.AddField("endListingYear",DateTime.Now.AddDays(90).Year.ToString());
                break;
            case "tillsellsautolisting":
                form.AddField("endListingDay",DateTime.Now.AddYears(3).Day.ToString());
                form.AddField("endListingMonth",DateTime.Now.AddYears(3).Month.ToString());
                form.AddField("endListingYear",DateTime.Now.AddYears(3).Year.ToString());
                break;
        }
        CrossEtcetera.LoadingShow(new string[] {"Loading...","Just a moment."});
        WWW www = new WWW(urlRegisterUsedVehicle,form);
		yield return www;
		CrossEtcetera.LoadingHide();
        Debug.Log(www.text);
        if(www.error == null && www.text != string.Empty) {
            Year.text = string.Empty;
            Make.text = string.Empty;
            Model.text = string.Empty;
            VehicleDetails.text = string.Empty;
            ContactInfo.text = string.Empty;
            SubmitUsedVehicleText.text = "Vehicle Submitted!";
            vehicleSubmissionCount++;
            UsedVehiclePrompt.text = "Vehicle submitted(" + vehicleSubmissionCount + ")";
            var loadVehicles = FindObjectOfType<LoadVehicles>();
            StartCoroutine(loadVehicles.DoLoadVehicles());
            SubmitUsedVehicleText.text = "Submit Vehicle!";
        } else if(www.error != null) {
            CrossEtcetera.Alert(new string[] {"Submit failed!", "Something went wrong!", "OK"});
        }
    }

	public void BuyFamousCars() {
		StartCoroutine(BuyFamousCarsCoroutine());
	}

	/// <summary>
	/// If famous cars is already owned, the call only toggles FamousCarsOn and reports the new
	/// state; otherwise it starts a non-consumable purchase, and the flags are set later by
	/// purchaseSuccessfulEvent or Restore.
	/// </summary>
	public IEnumerator BuyFamousCarsCoroutine() {
        yield return new WaitForSeconds(0);
        if(Prefs.GetBool("FamousCars")) {
            Prefs.SetBool("FamousCarsOn", !Prefs.GetBool("FamousCarsOn"));
            CrossEtcetera.Alert(new string[] {"Toggle Famous Cars", "Famous Cars " + (Prefs.GetBool("FamousCarsOn") ? "On!" : "Off!"), "OK"});
        } else {
            string productId = "com.melvero.famouscars";
            Prime31.IAP.purchaseNonconsumableProduct(productId, (didSucceed, error) =>
            {
                Debug.Log("purchasing product " + productId + " result: " + didSucceed);
                if (!didSucceed)
                {
                    Debug.Log("purchase error: " + error);
                }
            });
        }
	}

}
