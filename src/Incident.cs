/*
 * Declares a class whose only state is fifteen private string fields, with no constructors or
 * methods; even the coordinates, times and distance are strings.
 */
using UnityEngine;
using LitJson;

public class Incident {

    private string lat;
    private string lng;
    private string type;
    private string severity;
    private string eventCode;
    private string impacting;
    private string startTime;
    private string endTime;
    private string shortDesc;
    private string fullDesc;
    private string iconURL;
    private string distance;
    private string delayFromTypical;
    private string delayFromFreeFlow;
    private string tmcs;
}
