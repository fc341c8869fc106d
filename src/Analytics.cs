using UnityEngine;

public static class Analytics {
	/// <summary>
	/// The install's id, made once and kept in PlayerPrefs "UniqueID".
	/// </summary>
	public static string uniqueID {
		get {
			if (!PlayerPrefs.HasKey("UniqueID"))
				PlayerPrefs.SetString("UniqueID", System.Guid.NewGuid().ToString());
			return PlayerPrefs.GetString("UniqueID");
		}
	}
}
