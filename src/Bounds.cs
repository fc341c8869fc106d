/*
 * Plain data: Bounds holds a settable list of LatLng points, each with lat and lng doubles.
 */
using System.Collections.Generic;

public partial class Bounds
{
    public List<LatLng> paths { get; set; }
}

public class LatLng
{
    public double lat { get; set; }
    public double lng { get; set; }
}
