// Stand-in for the app's web back end and for MapQuest's traffic incidents service. It answers
// every URL of the app by its path alone, whatever host the URL names (the app reaches it as its
// http_proxy), keeps what is posted in memory, prints each request, and reads its admin data from a
// folder: settings.txt, incidents.json, closures.txt, datapipes.txt, sponsors.txt and image files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class ReplacementServer
{
	static readonly string[] zones = { "HRBTWest", "HRBTEast", "MMWest", "MMEast", "DowntownWest", "DowntownEast", "MidtownWest", "MidtownEast" };
	static readonly string[] incidentFilters = { "construction", "event", "congestion", "incidents" };
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	readonly string dataFolder;
	WebApplication app;
	int sponsorTurn;

	public readonly List<Dictionary<string, string>> trafficReports = new List<Dictionary<string, string>>();
	public readonly List<Dictionary<string, string>> historicalData = new List<Dictionary<string, string>>();
	public readonly List<Dictionary<string, string>> dataPipePoints = new List<Dictionary<string, string>>();
	public readonly List<Dictionary<string, string>> events = new List<Dictionary<string, string>>();
	public readonly List<Dictionary<string, string>> usedVehicles = new List<Dictionary<string, string>>();
	public readonly Dictionary<string, int> sponsorClicks = new Dictionary<string, int>();

	ReplacementServer(string dataFolder)
	{
		this.dataFolder = dataFolder;
	}

	public string url { get; private set; }

	public static void Main(string[] args)
	{
		ReplacementServer server = Start(int.Parse(args[0]), args[1]);
		Console.WriteLine("Serving " + Path.GetFullPath(args[1]) + " at " + server.url);
		server.app.WaitForShutdown();
	}

	/// <summary>Listens on 127.0.0.1 at this port (0 for a free one).</summary>
	public static ReplacementServer Start(int port, string dataFolder)
	{
		ReplacementServer server = new ReplacementServer(dataFolder);
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		server.app = builder.Build();
		server.app.Run(server.Handle);
		server.app.StartAsync().Wait();
		server.url = server.app.Urls.First();
		return server;
	}

	async Task Handle(HttpContext context)
	{
		HttpRequest request = context.Request;
		Dictionary<string, string> form = request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
		if (request.HasFormContentType)
			foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> field in await request.ReadFormAsync())
				form[field.Key] = field.Value.ToString();
		form["time"] = DateTime.Now.ToString("o");

		object answer;
		lock (this)
			answer = Answer(request.Method, request.Path.Value, form);
		Console.WriteLine(request.Method + " " + request.Host + request.Path + " " + string.Join("&", form.Where(f => f.Key != "time").Select(f => f.Key + "=" + f.Value))
			+ " -> " + (answer is string text ? text.Replace("\n", "\\n") : answer == null ? "404" : ((byte[])answer).Length + " bytes"));

		if (answer == null)
			context.Response.StatusCode = 404;
		else if (answer is string s)
			await context.Response.WriteAsync(s);
		else
			await context.Response.Body.WriteAsync((byte[])answer);
	}

	object Answer(string method, string path, Dictionary<string, string> form)
	{
		switch (path)
		{
			case "/":
				return "Hello from " + path;
			case "/apiVersioned/3/UseMapQuest.php":
				return Setting("useMapQuest", "0");
			// Answered from the fixed incidents.json instead of live traffic, reading only the
			// boundingBox and filters parameters of the query.
			case "/traffic/v2/incidents":
				return Incidents(form);
			case "/apiVersioned/3/SendTrafficReport.php":
				trafficReports.Add(form);
				return "Report " + trafficReports.Count + " stored for " + Field(form, "location");
			case "/apiVersioned/3/GetTrafficReports.php":
				return TrafficReports();
			case "/apiVersioned/3/GetScheduledClosures.php":
				return Closures();
			case "/apiVersioned/3/GetDataPipeCount.php":
				return DataPipes().Length.ToString();
			case "/apiVersioned/3/GetDataPipe.php":
				return DataPipes()[int.Parse(Field(form, "sequence"))];
			case "/apiVersioned/2/ReportHistoricalData.php":
				historicalData.Add(form);
				return "Historical data " + historicalData.Count + " stored";
			case "/events/SaveEvent.php":
				return SaveEvent(form);
			case "/events/GetEvents.php":
				return List(events, "eventDate", "No events!", e => DateTime.Parse(e["eventDate"]).ToString("yyyy-MM-dd HH:mm:ss"), e => e["name"], e => e["details"]);
			case "/usedvehicles/SaveUsedVehicle.php":
				return SaveUsedVehicle(form);
			case "/usedvehicles/GetUsedVehicles.php":
				return List(usedVehicles, "endListing", "No used vehicles!", v => v["year"], v => v["make"], v => v["model"], v => v["vehicleDetails"], v => v["contactInfo"]);
			case "/apiVersioned/3/GetSponsor.php":
				return Sponsor(Field(form, "nightMode") == "1");
			case "/apiVersioned/3/SponsorClick.php":
				string sponsor = Field(form, "sponsorName");
				sponsorClicks[sponsor] = sponsorClicks.GetValueOrDefault(sponsor) + 1;
				return sponsorClicks[sponsor] + " clicks for " + sponsor;
		}
		if (method == "POST" && DataPipes().Any(p => new Uri(p).AbsolutePath == path))
		{
			dataPipePoints.Add(form);
			return "Point " + dataPipePoints.Count + " received";
		}
		string file = Path.Combine(dataFolder, path.TrimStart('/'));
		return method == "GET" && File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		return form.GetValueOrDefault(name, string.Empty);
	}

	string[] Lines(string file)
	{
		string path = Path.Combine(dataFolder, file);
		return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim() != string.Empty).ToArray() : new string[0];
	}

	/// <summary>settings.txt holds name=value lines.</summary>
	string Setting(string name, string otherwise)
	{
		string line = Lines("settings.txt").FirstOrDefault(l => l.Split('=')[0].Trim() == name);
		return line == null ? otherwise : line.Substring(line.IndexOf('=') + 1).Trim();
	}

	string[] DataPipes()
	{
		return Lines("datapipes.txt");
	}

	/// <summary>The incidents of incidents.json inside boundingBox (north,west,south,east) whose type is among the filters.</summary>
	string Incidents(Dictionary<string, string> query)
	{
		string file = Path.Combine(dataFolder, "incidents.json");
		JsonArray all = File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file))["incidents"] : new JsonArray();
		double[] box = Field(query, "boundingBox").Split(',').Select(v => double.Parse(v, invariant)).ToArray();
		int[] types = Field(query, "filters").Split(',').Select(f => Array.IndexOf(incidentFilters, f) + 1).ToArray();
		JsonArray inside = new JsonArray(all.Where(i =>
			(double)i["lat"] <= box[0] && (double)i["lng"] >= box[1] && (double)i["lat"] >= box[2] && (double)i["lng"] <= box[3]
			&& types.Contains((int)i["type"])).Select(i => i.DeepClone()).ToArray());
		return new JsonObject { ["incidents"] = inside }.ToJsonString();
	}

	/// <summary>Settings, then count, summed speed and summed duration of each zone's reports within the timeout.</summary>
	string TrafficReports()
	{
		int timeout = int.Parse(Setting("timeout", "2"));
		List<Dictionary<string, string>> recent = trafficReports.Where(r => DateTime.Parse(r["time"]) > DateTime.Now.AddMinutes(-timeout)).ToList();
		if (recent.Count == 0)
			return "No traffic reports!";
		List<string> lines = new List<string> { timeout.ToString(), Setting("priority", "Native"), Setting("reportsRequired", "0"), Setting("displayDuration", "0") };
		foreach (string zone in zones)
		{
			List<Dictionary<string, string>> inZone = recent.Where(r => Field(r, "location") == zone).ToList();
			lines.Add(inZone.Count.ToString());
			lines.Add(inZone.Sum(r => double.Parse(r["speed"], invariant)).ToString(invariant));
			lines.Add(inZone.Sum(r => double.Parse(r["duration"], invariant)).ToString(invariant));
		}
		return string.Join("\n", lines);
	}

	/// <summary>closures.txt holds zone|start|end lines, times as yyyy-MM-dd HH:mm.</summary>
	string Closures()
	{
		List<string> closed = Lines("closures.txt").Select(l => l.Split('|'))
			.Where(c => DateTime.Parse(c[1], invariant) <= DateTime.Now && DateTime.Now < DateTime.Parse(c[2], invariant))
			.Select(c => c[0].Trim()).Distinct().ToList();
		return closed.Count == 0 ? "No scheduled closures!" : string.Join("\n", closed);
	}

	string SaveEvent(Dictionary<string, string> form)
	{
		if (Field(form, "name") == string.Empty || !TryDate(form, "eventYear", "eventMonth", "eventDay", out DateTime date))
			return string.Empty;
		form["eventDate"] = date.ToString("o");
		events.Add(form);
		return "Event " + form["name"] + " saved for " + date.ToString("yyyy-MM-dd");
	}

	string SaveUsedVehicle(Dictionary<string, string> form)
	{
		if (new[] { "year", "make", "model" }.Any(f => Field(form, f) == string.Empty)
			|| !TryDate(form, "endListingYear", "endListingMonth", "endListingDay", out DateTime end))
			return string.Empty;
		form["endListing"] = end.ToString("o");
		usedVehicles.Add(form);
		return Field(form, "listingType") + " listing saved until " + end.ToString("yyyy-MM-dd");
	}

	static bool TryDate(Dictionary<string, string> form, string year, string month, string day, out DateTime date)
	{
		return DateTime.TryParseExact(Field(form, year) + "-" + Field(form, month) + "-" + Field(form, day), "yyyy-M-d", invariant, DateTimeStyles.None, out date);
	}

	/// <summary>The items dated today or later, by date, each as its lines.</summary>
	static string List(List<Dictionary<string, string>> items, string dateField, string none, params Func<Dictionary<string, string>, string>[] lines)
	{
		List<Dictionary<string, string>> current = items.Where(i => DateTime.Parse(i[dateField]) >= DateTime.Today).OrderBy(i => DateTime.Parse(i[dateField])).ToList();
		return current.Count == 0 ? none : string.Join("\n", current.SelectMany(i => lines.Select(l => l(i))));
	}

	/// <summary>sponsors.txt holds dayImage|nightImage|link|name lines, served in turn.</summary>
	string Sponsor(bool night)
	{
		string[] sponsors = Lines("sponsors.txt");
		if (sponsors.Length == 0)
			return null;
		string[] sponsor = sponsors[sponsorTurn++ % sponsors.Length].Split('|');
		return (night ? sponsor[1] : sponsor[0]) + "\n" + sponsor[2] + "\n" + sponsor[3];
	}
}
