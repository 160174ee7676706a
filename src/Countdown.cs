using System;
using UnityEngine;

/// <summary>
/// Named timers kept in PlayerPrefs, each running a number of minutes from when it was started.
/// </summary>
public static class Countdown
{
	public enum StartTime {now, midnight};

	///<summary>Makes the timer, unless one of that name is already kept</summary>
	public static void initialise(string name, int minutes, StartTime start)
	{
		if (PlayerPrefs.GetString("countdown " + name, string.Empty) != string.Empty)
			return;
		PlayerPrefs.SetInt("countdown " + name + " minutes", minutes);
		reset(name, start);
	}

	public static bool isElapsed(string name)
	{
		DateTime started = new DateTime(long.Parse(PlayerPrefs.GetString("countdown " + name)));
		return DateTime.Now >= started.AddMinutes(PlayerPrefs.GetInt("countdown " + name + " minutes"));
	}

	///<summary>Starts the timer again, from now or from today's midnight</summary>
	public static void reset(string name, StartTime start)
	{
		DateTime from = start == StartTime.midnight ? DateTime.Today : DateTime.Now;
		PlayerPrefs.SetString("countdown " + name, from.Ticks.ToString());
	}
}
