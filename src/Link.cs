/*
 * Opens the URL in link when the object is clicked.
 */
using UnityEngine;

public class Link : MonoBehaviour {

		public string link;

		void OnMouseDown ()
		{
				Debug.Log ("Link clicked!");
				Application.OpenURL (link);
		}
}
