// Stand-in for the CrossEtcetera native dialogs plug-in: prints each dialog's lines, and keeps the
// last alert for the screen to show.
using System;

public static class CrossEtcetera
{
	internal static string[] lastAlert;

	public static void LoadingShow(string[] lines)
	{
		Console.WriteLine("Loading: " + string.Join(" / ", lines));
	}

	public static void LoadingHide()
	{
		Console.WriteLine("Loading hidden");
	}

	public static void Alert(string[] lines)
	{
		Console.WriteLine("Alert: " + string.Join(" / ", lines));
		lastAlert = lines;
	}
}
