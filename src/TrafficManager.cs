using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Runs TrafficReporter.GetTraffic when the scene starts and again every refreshSeconds, and after
/// each pass shows each tunnel direction, in TrafficLocation order, on the map: its report text on
/// a label and its TrafficType level as the sprite of a meter (one sprite per level).
/// </summary>
public class TrafficManager : MonoBehaviour {
    public float refreshSeconds = 60;
    public Text[] labels = new Text[8];
    public SpriteRenderer[] meters = new SpriteRenderer[8];
    public Sprite[] levelSprites = new Sprite[5];

    IEnumerator Start() {
        while (true) {
            // The display waits for the whole fetch to finish. Each cycle therefore takes the
            // fetch time plus refreshSeconds.
            yield return StartCoroutine(TrafficReporter.GetTraffic());
            ShowTraffic();
            yield return new WaitForSeconds(refreshSeconds);
        }
    }

    void ShowTraffic() {
        // This order must follow TrafficLocation. The labels and meters arrays are indexed the
        // same way, so each needs at least eight entries in that order.
        string[] reports = {
            TrafficReporter.hamptonRoadsBridgeTunnelReportEast, TrafficReporter.hamptonRoadsBridgeTunnelReportWest,
            TrafficReporter.monitorMerrimacTunnelReportEast, TrafficReporter.monitorMerrimacTunnelReportWest,
            TrafficReporter.downtownTunnelReportEast, TrafficReporter.downtownTunnelReportWest,
            TrafficReporter.midtownTunnelReportEast, TrafficReporter.midtownTunnelReportWest
        };
        TrafficType[] levels = {
            TrafficReporter.hamptonRoadsBridgeTunnelTrafficEast, TrafficReporter.hamptonRoadsBridgeTunnelTrafficWest,
            TrafficReporter.monitorMerrimacTunnelTrafficEast, TrafficReporter.monitorMerrimacTunnelTrafficWest,
            TrafficReporter.downtownTunnelTrafficEast, TrafficReporter.downtownTunnelTrafficWest,
            TrafficReporter.midtownTunnelTrafficEast, TrafficReporter.midtownTunnelTrafficWest
        };
        for (int i = 0; i < reports.Length; i++) {
            labels[i].text = reports[i];
            // The TrafficType value picks the sprite, none=0 through stopped=4, so levelSprites
            // needs five sprites in that order.
            meters[i].sprite = levelSprites[(int)levels[i]];
        }
    }
}

public enum Display {
    Show,
    Hide
}

public enum TrafficLocation {
    HamptonRoadsBridgeTunnelEast,
    HamptonRoadsBridgeTunnelWest,
    MonitorMerrimacTunnelEast,
    MonitorMerrimacTunnelWest,
    DowntownTunnelEast,
    DowntownTunnelWest,
    MidtownTunnelEast,
    MidtownTunnelWest
}

public enum TrafficType {
    none, light, medium, heavy, stopped
}
