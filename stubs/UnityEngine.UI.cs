// Stand-in for Unity's UI and events (namespaces UnityEngine.UI, UnityEngine.Events): only the
// members that src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToList())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class InputField : Behaviour
	{
		string value = string.Empty;
		public Graphic placeholder;
		public Text textComponent;

		public string text
		{
			get { return value; }
			set
			{
				this.value = value;
				if (textComponent)
					textComponent.text = value;
			}
		}
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEvent
		{
		}
	}

	public class Toggle : Behaviour
	{
		bool on;
		public ToggleGroup group;

		/// <summary>Turning one toggle of a group on turns the others off.</summary>
		public bool isOn
		{
			get { return on; }
			// Unlike Unity's Toggle, no onValueChanged event is raised, and the other toggles are
			// found by searching the scene rather than through those registered with the group.
			set
			{
				on = value;
				if (value && group)
					foreach (Toggle t in Object.FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group))
						t.on = false;
			}
		}
	}

	public class ToggleGroup : Behaviour
	{
		public IEnumerable<Toggle> ActiveToggles()
		{
			return Object.FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isOn);
		}
	}
}
