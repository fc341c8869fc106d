// Stand-in for the Unity engine (namespace UnityEngine): values, statics, input, rendering and
// colliders, with only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")";
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
		}
	}

	/// <summary>Rotations are not kept: the scripts only pass them on.</summary>
	public struct Quaternion
	{
		/// <summary>
		/// Identity here is an empty value with no components, whereas Unity's identity is (0, 0,
		/// 0, 1).
		/// </summary>
		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0, 1);
		}
	}

	/// <summary>Time is the sum of the deltas the host gives each frame.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }

		public static float timeSinceLevelLoad
		{
			get { return time; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];

		public static LocationService location { get; internal set; } = new LocationService();
		public static Vector2 mouseScrollDelta { get; internal set; }

		public static Touch[] touches
		{
			get { return touchList; }
		}

		public static int touchCount
		{
			get { return touchList.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	public class LocationService
	{
		public bool isEnabledByUser = true;
		public LocationServiceStatus status = LocationServiceStatus.Stopped;
		public LocationInfo lastData;

		/// <summary>Initializes until the first fix arrives.</summary>
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
		{
			status = !isEnabledByUser ? LocationServiceStatus.Failed : lastData.timestamp > 0 ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
		}
	}

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
		public float altitude;
		public float horizontalAccuracy;
		public double timestamp;
	}

	public enum LocationServiceStatus
	{
		Stopped,
		Initializing,
		Running,
		Failed
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			// This stub always reports Android; Unity reports the platform actually running.
			get { return RuntimePlatform.Android; }
		}

		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			Host.openedURLs.Add(url);
		}

		public static void Quit()
		{
			Console.WriteLine("Quit");
			Host.quit = true;
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1080x1920 and 160 dpi in this stub; Unity reports the device's
		/// real screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 160; } }
	}

	public static class GUI
	{
		public static Color contentColor = Color.white;

		public static void Label(Rect position, string text)
		{
			// The position is ignored and only the text is recorded, unlike Unity, which draws the
			// label in that rect.
			Host.guiLabels.Add(text);
		}

		/// <summary>True on the frame the host clicks the button with this label.</summary>
		public static bool Button(Rect position, string text)
		{
			Host.guiLabels.Add("[" + text + "]");
			return Host.guiClick == text;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The format and mipmap arguments are ignored in this stub.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>Decodes a PNG, JPEG, BMP or other image file into this texture.</summary>
		internal void Load(byte[] data, string source)
		{
			try
			{
				StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				name = source;
			}
			catch (Exception e)
			{
				Debug.LogError("Could not decode the image from " + source + ": " + e.Message);
			}
		}
	}

	public enum TextureFormat
	{
		RGB24,
		RGBA32
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture.name + "(" + rect.width + "x" + rect.height + ")" };
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point)
		{
			// This always gives false, so a BoxCollider2D never contains a point here; Unity tests
			// the collider's real shape.
			return false;
		}
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		/// <summary>Point-in-polygon by counting the edges a ray to the right crosses.</summary>
		public override bool OverlapPoint(Vector2 point)
		{
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i];
				Vector2 b = points[j];
				// The points are used as given, with no transform or offset, whereas Unity places
				// them by the object's transform.
				if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}
	}
}
