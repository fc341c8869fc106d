using System.Collections.Generic;

public partial class Bounds
{
    /// <summary>
    /// Ordered polygon vertices; list order defines the outline drawn on the map.
    /// </summary>
    public List<LatLng> paths { get; set; }
}
