// Stand-in for the DynamicText plug-in's text component (namespace DynamicTextManager).
using UnityEngine;

namespace DynamicTextManager
{
	public class DynamicText : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
