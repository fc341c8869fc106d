/*
 * Runs the app from a console. The Scene is built once. A background thread then queues each line
 * of standard input, while the main thread, about every 50 ms, runs at most one queued command and
 * then one Host frame. A wait command holds back later commands but not frames. End of input
 * queues quit, and the loop stops once Application.Quit sets Host.quit.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the scene, runs frames in real time and, between frames, runs the
/// commands typed on standard input.
/// </summary>
public static class Program
{
	const string help = "commands: click NAME | type NAME TEXT | toggle NAME | gps LAT LNG | touch DX DY [DX DY] | scroll DY"
		+ " | gui LABEL | pref KEY VALUE | offline | online | show | wait SECONDS | quit";

	public static void Main()
	{
		new Scene();
		Console.WriteLine(help);
		ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
		// IsBackground lets the process end when Main returns, even while ReadLine is still
		// blocked.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				typed.Enqueue(line);
			// ReadLine gives null at end of input, so a piped script always ends in quit.
			typed.Enqueue("quit");
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		double waitUntil = 0;
		while (!Host.quit)
		{
			// A command is taken only after the previous wait has passed; for example, "wait 2"
			// run at 5.0 s sets waitUntil to 7.0, and frames keep running meanwhile.
			if (clock.Elapsed.TotalSeconds >= waitUntil && typed.TryDequeue(out string command))
				waitUntil = clock.Elapsed.TotalSeconds + Run(command.Trim().Split(' '));
			Thread.Sleep(50);
			double now = clock.Elapsed.TotalSeconds;
			// The delta is the real time since the last frame: the 50 ms sleep plus the command
			// and frame work.
			Host.Frame((float)(now - last));
			last = now;
		}
	}

	/// <summary>Runs one command; returns the seconds to wait before the next.</summary>
	static double Run(string[] words)
	{
		// These are the words from the third on, so "type EventName Boat show" gives "Boat show".
		string rest = string.Join(" ", words.Skip(2));
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		// Checked before the switch so that type and toggle never dereference a missing target.
		if (new[] { "click", "type", "toggle" }.Contains(words[0]) && !target)
		{
			Console.WriteLine("No active object is named " + string.Join(" ", words.Skip(1)));
			return 0;
		}
		switch (words[0])
		{
			case "click":
				// Buttons get their onClick directly; other objects go through Host.Tap, which
				// needs a Collider2D.
				if (target && target.GetComponent<Button>())
					target.GetComponent<Button>().onClick.Invoke();
				else if (target)
					Host.Tap(target);
				break;
			case "type":
				target.GetComponent<InputField>().text = rest;
				break;
			case "toggle":
				// This only switches a toggle on; no command switches one off.
				target.GetComponent<Toggle>().isOn = true;
				break;
			case "gps":
				Host.SetLocation(Number(words[1]), Number(words[2]), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
				break;
			case "touch":
				// Numbers are read in pairs and an odd last number is dropped: "touch 1 2 3" gives
				// one touch of (1, 2).
				Host.Touch(Enumerable.Range(0, (words.Length - 1) / 2).Select(i => new Vector2(Number(words[1 + 2 * i]), Number(words[2 + 2 * i]))).ToArray());
				break;
			case "scroll":
				Host.Scroll(new Vector2(0, Number(words[1])));
				break;
			case "gui":
				Host.ClickGUI(string.Join(" ", words.Skip(1)));
				break;
			case "pref":
				// A whole-number value is stored as an int, anything else as a string.
				if (int.TryParse(rest, out int value))
					PlayerPrefs.SetInt(words[1], value);
				else
					PlayerPrefs.SetString(words[1], rest);
				break;
			case "offline":
				Host.SetReachability(NetworkReachability.NotReachable);
				break;
			case "online":
				Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
				break;
			case "show":
				Console.WriteLine("---- screen ----\n" + Host.Screen() + "\n----------------");
				break;
			case "wait":
				return Number(words[1]);
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine(help);
				break;
		}
		return 0;
	}

	static float Number(string word)
	{
		// The invariant culture makes "36.8" parse the same in every locale; a word that is not a
		// number throws.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
