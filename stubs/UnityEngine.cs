// Stand-in for the Unity engine (namespace UnityEngine): objects, components, behaviours and
// coroutines, with only the members that src/ calls. Frames are run by Host (not Unity's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static void Destroy(Object o)
		{
			// Destruction takes effect at once and sends no OnDisable or OnDestroy, whereas Unity
			// delays it to the end of the frame and sends both messages.
			if (o is GameObject g)
				g.Destroy();
			else if (!ReferenceEquals(o, null))
				o.destroyed = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject original works here, while Unity can also clone from a component,
			// copying its object and returning the copied component.
			GameObject clone = ((GameObject)original).Clone(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.WakeSubtree();
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.Active().SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>OnEnable is called on what becomes active in the hierarchy.</summary>
		public void SetActive(bool value)
		{
			// Deactivating sends no OnDisable here, unlike Unity.
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (!wasActive)
				WakeSubtree();
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (c is MonoBehaviour b && activeInHierarchy)
				b.Wake();
			return c;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				received |= b.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// A name with slashes is not followed as a path here, unlike Unity.
			return Host.Active().FirstOrDefault(g => g.name == name);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		internal void WakeSubtree()
		{
			foreach (GameObject g in Subtree().Where(g => g.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
					b.Wake();
		}

		internal IEnumerable<GameObject> Subtree()
		{
			return new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree()));
		}

		internal void Destroy()
		{
			transform.SetParent(null);
			foreach (GameObject g in Subtree().ToList())
			{
				g.destroyed = true;
				Host.objects.Remove(g);
			}
		}

		internal GameObject Clone(string cloneName)
		{
			GameObject clone = new GameObject(cloneName) { activeSelf = activeSelf };
			foreach (Component c in components.Where(c => !(c is Transform)))
				clone.Attach(c.Copy());
			foreach (Transform child in transform.children)
				child.gameObject.Clone(child.gameObject.name).transform.SetParent(clone.transform);
			clone.transform.localPosition = transform.localPosition;
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			// Every field is copied shallowly, so references to other objects in the cloned
			// hierarchy still point at the originals, unlike Unity, which copies serialized fields
			// and remaps such references to the copies.
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent { get; private set; }

		public Vector3 position
		{
			// Only parent positions add up here; parent rotation and scale are ignored, unlike
			// Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform FindChild(string name)
		{
			// Only a direct child with exactly this name matches here, while Unity's lookup also
			// takes slash-separated paths.
			return children.FirstOrDefault(t => t.gameObject.name == name);
		}

		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			if (parent != null)
				parent.children.Add(this);
			position = world;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool awake;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Method(methodName).Invoke(this, null));
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeAfter(methodName, time));
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		IEnumerator InvokeAfter(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		MethodInfo Method(string methodName)
		{
			(Type, string) key = (GetType(), methodName);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Calls a message method by name, as Unity does; a returned IEnumerator runs as a coroutine.</summary>
		internal bool Call(string methodName, object value = null)
		{
			MethodInfo m = Method(methodName);
			if (m == null)
				return false;
			try
			{
				object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Call("Awake");
			}
			Call("OnEnable");
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.coroutines = new List<Coroutine>();
			copy.awake = copy.started = false;
			return copy;
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly IEnumerator routine;
		int frame;
		float resumeTime;
		internal bool done;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		/// <summary>Waits on null or any other value for one frame, on WaitForSeconds, or on a started coroutine.</summary>
		internal bool Ready()
		{
			if (frame == Host.frameCount)
				return false;
			if (routine.Current is Coroutine c)
				return c.done;
			return Time.time >= resumeTime;
		}

		internal void Step()
		{
			frame = Host.frameCount;
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				done = true;
			}
			resumeTime = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
