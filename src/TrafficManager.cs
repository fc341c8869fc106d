using UnityEngine;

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
