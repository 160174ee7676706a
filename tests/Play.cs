using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the host starts it and a player drives it, by typed commands.</summary>
static class Play
{
	/// <summary>A new install; unless firstRun, its first-run popups were seen in an earlier run.</summary>
	public static void start(bool firstRun = false)
	{
		PlayerPrefs.DeleteAll();
		if (!firstRun)
		{
			PlayerPrefs.SetInt("whats new", 1);
			PlayerPrefs.SetInt("shown help", 1);
		}
		restart();
	}

	/// <summary>The program started again, with what the last run saved.</summary>
	public static void restart()
	{
		Engine.reset();
		typeof(Pack).GetField("idCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		foreach (FieldInfo e in typeof(StoreEvents).GetFields())
			e.SetValue(null, null);
		Host.start();
	}

	public static void run(params string[] commands)
	{
		foreach (string command in commands)
			Host.run(command);
	}

	/// <summary>Selects the tile and types the digits.</summary>
	public static void type(int tile, string digits) =>
		run(new[] { "click Tile " + tile }.Concat(digits.Select(d => "click " + d)).ToArray());

	/// <summary>What the commands wrote to the log.</summary>
	public static string log(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(commands); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	public static GameObject find(string name, string within = null) =>
		(within == null ? Engine.activeObjects() : find(within).GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy))
			.FirstOrDefault(g => g.name == name);

	public static string text(string name, string within = null) => find(name, within).GetComponentInChildren<Text>().text;
	/// <summary>The open dialogue's message, or null.</summary>
	public static string dialogue => find("Message")?.GetComponent<Text>().text;
	public static Color colour(string name) => find(name).GetComponent<Button>().colors.normalColor;
	public static Color theme(GM.themeColours name) => GM.instance.getTheme(name);
	public static int balance(string item) => StoreInventory.GetItemBalance(item);
	public static float menuPosition => UnityEngine.Object.FindObjectOfType<PagedScroll>().content.anchoredPosition.x;
	/// <summary>The free pack's first level, 3 wide and 2 high, with 1 and 6 given.</summary>
	public static readonly string[] solveFirstLevel = { "click Tile 2", "click 2", "click Tile 4", "click 3", "click Tile 5", "click 4", "click Tile 3", "click 5" };
}
