/*
 * Fetches a sponsor banner and shows it as a sprite. Being enabled, resumed, refocused, reaching
 * midnight, NetConnection.on differing from NetConnection.last, or a change in TimeCalc.NightTime
 * each set doRequest. LateUpdate clears that flag and starts the GetSponsor coroutine, which posts
 * the night flag, reads an image URL, link and name from the response, then downloads the image
 * into a reused texture. A click posts those details and then either sends internalMessage to
 * internalObject or opens the link.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Sponsor : MonoBehaviour{

	public bool click;
	public bool internalLink;
	public GameObject internalObject;
	public string internalMessage;
	
	public string urlGetSponsor = "http://www.sponsor-api.example/apiVersioned/3/GetSponsor.php";
	public string urlSponsorClick = "http://www.sponsor-api.example/apiVersioned/3/SponsorClick.php";
	string urlSponsorImage = string.Empty;
	public string urlSponsorLink = string.Empty;
	
	string sponsorName;
	
	Sprite spriteSponsor;
	Texture2D imageSponsor;
	SpriteRenderer spriteRenderer;
	
	bool doRequest = false;
	bool timeOfDay;
	
	public void OnEnable() {
		timeOfDay = TimeCalc.NightTime();
		doRequest = true;
	}
	
	public void Start() {
		timeOfDay = TimeCalc.NightTime();
		doRequest = true;
	}
	
	void OnMouseDown() {
		if(click) {
			Debug.Log("Link clicked!");
			WWWForm post = new WWWForm();
			post.AddField("sponsorName", sponsorName);
			if(internalLink)
				post.AddField("sponsorLink", internalMessage);
			else
				post.AddField("sponsorLink", urlSponsorLink);
			post.AddField("sponsorImage", urlSponsorImage);
			// This request is started but not awaited, so the navigation below runs at once.
			WWW clickReg = new WWW(urlSponsorClick, post);
			if(internalLink)
				internalObject.SendMessage(internalMessage);
			else if(IsWebLink(urlSponsorLink))
				Application.OpenURL(urlSponsorLink);
		}
	}
	
	private static bool IsWebLink(string link) {
		System.Uri uri;
		// Only absolute http or https URIs pass, so other schemes and relative text are never
		// opened.
		return System.Uri.TryCreate(link, System.UriKind.Absolute, out uri) &&
			(uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
	}
	
	void OnApplicationPause(bool paused) {
		if(!paused)
			doRequest = true;
	}
	
	void OnApplicationFocus(bool focused) {
		if(focused && Time.timeSinceLevelLoad >= 1f)
			doRequest = true;
	}
	
	void LateUpdate() {
		// Each frame that falls within second 00:00:00 starts another request, because the flag is
		// cleared below in the same call.
		if(!doRequest)
			if(System.DateTime.Now.Hour == 0)
				if(System.DateTime.Now.Minute == 0)
					if(System.DateTime.Now.Second == 0)
						doRequest = true;
						
		if(NetConnection.on != NetConnection.last)
			doRequest = true;
		
		// If day/night time mode changes don't make images incorrect
		if(timeOfDay != TimeCalc.NightTime()) {
			timeOfDay = TimeCalc.NightTime();
			doRequest = true;
		}
		
		if(doRequest) {
			// The flag is cleared before the coroutine starts, so one LateUpdate starts at most
			// one request.
			doRequest = false;
			StartCoroutine(GetSponsor());
		}
	}
	
	IEnumerator GetSponsor () {
		// The texture is created once and reused; LoadImageIntoTexture resizes it to match the
		// downloaded image.
		if(!imageSponsor)
			imageSponsor = new Texture2D(512, 183, TextureFormat.RGB24, false);
			
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		WWWForm post = new WWWForm();
		post.AddField("nightMode", TimeCalc.NightTime() ? "1" : "0");
		
		WWW w = new WWW(urlGetSponsor, post);
		yield return w;
		
		if(w.error != null)
			Debug.Log(w.error);
		else {
			// The response must have at least three newline-separated lines (image URL, link,
			// name); fewer lines throw and end the coroutine.
			string[] results = w.text.Split("\n"[0]);
			
			urlSponsorImage = results[0];
			urlSponsorLink = results[1];
			sponsorName = results[2];
			
			GameObject autoSocial = GameObject.Find("AutomatedSocial");
			if(autoSocial != null)
				autoSocial.SendMessage("SetSponsorLink", urlSponsorLink, SendMessageOptions.DontRequireReceiver);
		}
		
		// This step also runs after an error, fetching the image URL kept from the last successful
		// response.
		w = new WWW(urlSponsorImage);
		yield return w;
		
		if(w.error == null && w.bytes.Length > 0) {
			w.LoadImageIntoTexture(imageSponsor);
			if(imageSponsor != null) {
				spriteSponsor = UnityEngine.Sprite.Create(imageSponsor, new Rect(0, 0, imageSponsor.width, imageSponsor.height), new Vector2(0.5f, 0.5f));
				spriteRenderer.sprite = spriteSponsor;
				
				// OnMouseDown needs a collider, so one is added once an image is shown and clicks
				// are enabled.
				if(click && GetComponent<BoxCollider2D>() == null)
					gameObject.AddComponent<BoxCollider2D>();
			}
		}
	}
}
