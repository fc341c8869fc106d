// Stand-in for the Unity engine's player loop: not Unity's API. The example and the tests run
// frames with it, feed location fixes, touches, scroll, network state, taps and GUI clicks, and
// read what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<string> guiLabels = new List<string>();
		internal static readonly List<string> openedURLs = new List<string>();
		internal static int frameCount;
		internal static string guiClick;
		public static bool quit;

		/// <summary>One frame in Unity's order: Start, Update, coroutines, LateUpdate, OnGUI.</summary>
		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in Behaviours())
				b.Call("Update");
			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (Coroutine c in b.coroutines.ToList())
					if (!c.done && c.Ready())
						c.Step();
				b.coroutines.RemoveAll(c => c.done);
			}
			foreach (MonoBehaviour b in Behaviours())
				b.Call("LateUpdate");
			guiLabels.Clear();
			foreach (MonoBehaviour b in Behaviours())
				b.Call("OnGUI");
			guiClick = null;
			Input.touchList = new Touch[0];
			Input.mouseScrollDelta = Vector2.zero;
		}

		/// <summary>Empties the scene and every engine and plug-in state, as a fresh start of the app.</summary>
		public static void Reset()
		{
			objects.Clear();
			openedURLs.Clear();
			guiLabels.Clear();
			frameCount = 0;
			Time.time = 0;
			quit = false;
			PlayerPrefs.DeleteAll();
			Input.location = new LocationService();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			CrossEtcetera.lastAlert = null;
			Prime31.IAP.Reset();
		}

		/// <summary>Takes an object out of the scene, as a prefab asset to instantiate.</summary>
		public static GameObject Prefab(GameObject g)
		{
			g.asset = true;
			return g;
		}

		public static void SetLocation(float latitude, float longitude, double timestamp)
		{
			Input.location.lastData = new LocationInfo { latitude = latitude, longitude = longitude, horizontalAccuracy = 5, timestamp = timestamp };
			if (Input.location.status == LocationServiceStatus.Initializing)
				Input.location.status = LocationServiceStatus.Running;
		}

		/// <summary>Touches held during the next frame, one for each finger's movement.</summary>
		public static void Touch(params Vector2[] deltas)
		{
			Input.touchList = deltas.Select(d => new Touch { deltaPosition = d }).ToArray();
		}

		public static void Scroll(Vector2 delta)
		{
			Input.mouseScrollDelta = delta;
		}

		public static void SetReachability(NetworkReachability reachability)
		{
			Application.internetReachability = reachability;
		}

		/// <summary>A tap reaches OnMouseDown only on an active object with a collider.</summary>
		public static void Tap(GameObject g)
		{
			if (g.activeInHierarchy && g.GetComponent<Collider2D>())
				g.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Clicks the GUI button with this label on the next frame.</summary>
		public static void ClickGUI(string label)
		{
			guiClick = label;
		}

		public static string Screen()
		{
			List<string> lines = new List<string>();
			foreach (GameObject g in Active().Where(g => g.transform.parent == null || !g.transform.parent.GetComponent<InputField>()))
			{
				string shown = string.Join(" ", g.components.Select(Show).Where(s => s != null));
				if (shown != string.Empty)
					lines.Add(g.name + ": " + shown);
			}
			lines.AddRange(guiLabels.Select(l => "GUI: " + l));
			if (CrossEtcetera.lastAlert != null)
				lines.Add("Alert: " + string.Join(" / ", CrossEtcetera.lastAlert));
			lines.AddRange(openedURLs.Select(u => "Opened: " + u));
			return string.Join("\n", lines);
		}

		static string Show(Component c)
		{
			switch (c)
			{
				case Text t: return "\"" + t.text + "\" " + t.color;
				case InputField f: return "[" + f.text + "]";
				case Toggle t: return t.isOn ? "(on)" : "(off)";
				case Image i: return (i.enabled ? "image " : "hidden image ") + i.color + (i.sprite ? " " + i.sprite.name : string.Empty);
				case SpriteRenderer r: return "sprite " + (r.sprite ? r.sprite.name : "none") + " " + r.color;
				case DynamicTextManager.DynamicText d: return "dynamic text " + d.color;
				case Button _: return "button";
				case BoxCollider2D _: return "tappable";
				case GUITexture t: return "texture " + (t.texture ? t.texture.width + "x" + t.texture.height : "none");
				default: return c.GetType().Name == "Scroll" ? "at " + c.transform.position : null;
			}
		}

		internal static List<GameObject> Active()
		{
			return objects.Where(g => g.activeInHierarchy).ToList();
		}

		static List<MonoBehaviour> Behaviours()
		{
			return Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && !b.destroyed).ToList();
		}
	}
}
