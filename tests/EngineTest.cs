using System;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test, with helpers to run frames and set the local hour. The server
/// replacement is started once, on a free loopback port, as the proxy of every WWW.
/// </summary>
public abstract class EngineTest
{
	protected static readonly string data = Directory.CreateTempSubdirectory("tunnels").FullName;
	protected static readonly ReplacementServer server;

	static EngineTest()
	{
		server = ReplacementServer.Start(0, data);
		HttpClient.DefaultProxy = new WebProxy(server.url);
	}

	protected EngineTest()
	{
		Host.Reset();
	}

	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++)
			Host.Frame(deltaTime);
	}

	/// <summary>Moves the local time zone so that the local hour is this one.</summary>
	protected static void LocalHour(int hour)
	{
		int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		TimeZoneInfo.ClearCachedData();
		Assert.Equal(hour, DateTime.Now.Hour);
	}
}

/// <summary>Each test starts with an empty data folder and nothing stored on the server.</summary>
public abstract class ServerTest : EngineTest
{
	protected const string png3x2 = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==";

	protected ServerTest()
	{
		Directory.Delete(data, true);
		Directory.CreateDirectory(data);
		server.trafficReports.Clear();
		server.historicalData.Clear();
		server.dataPipePoints.Clear();
		server.events.Clear();
		server.usedVehicles.Clear();
		server.sponsorClicks.Clear();
	}

	protected static void Write(string file, params string[] lines)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, file)));
		File.WriteAllLines(Path.Combine(data, file), lines);
	}

	protected static void WriteImage(string file)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, file)));
		File.WriteAllBytes(Path.Combine(data, file), Convert.FromBase64String(png3x2));
	}

	/// <summary>Posts name, value pairs as the app does.</summary>
	protected static void Post(string url, params string[] namesAndValues)
	{
		WWWForm form = new WWWForm();
		for (int i = 0; i < namesAndValues.Length; i += 2)
			form.AddField(namesAndValues[i], namesAndValues[i + 1]);
		new WWW(url, form);
	}

	/// <summary>Clicks a button of the scene, then runs the frames that its Invoke and coroutines take.</summary>
	protected static void Click(string button, int frames = 2)
	{
		GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
		Frames(frames);
	}

	/// <summary>Builds the app's scene and lets UIManager start, after more than two seconds have passed.</summary>
	protected static Scene StartScene()
	{
		Scene scene = new Scene();
		Frames(2, 1.5f);
		return scene;
	}
}
