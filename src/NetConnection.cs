using UnityEngine;

/// <summary>
/// Keeps whether the network is reachable now and on the frame before.
/// </summary>
public class NetConnection : MonoBehaviour {
	public static bool on;
	public static bool last;

	void Update () {
		last = on;
		on = Application.internetReachability != NetworkReachability.NotReachable;
	}
}
