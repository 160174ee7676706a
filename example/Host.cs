// The start: a console host that does the engine's part. It registers the "menu" and "levels"
// scenes (see Scenes.cs), keeps GM and Store on one object across loads, loads "menu", and then
// runs typed commands, one a line, with frames after each.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Host
{
	const int framesAfterCommand = 60;

	public static void Main()
	{
		start();
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			run(line.Trim());
		PlayerPrefs.Save();
	}

	public static void start()
	{
		Engine.scenes["menu"] = Scenes.menu;
		Engine.scenes["levels"] = Scenes.levels;
		GameObject manager = new GameObject("GM");
		manager.AddComponent<GM>();
		manager.AddComponent<Store>();
		SceneManager.LoadScene("menu");
		frames(framesAfterCommand);
	}

	public static void run(string command)
	{
		string[] words = command.Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "click": click(argument); break;
			case "escape": Input.press(KeyCode.Escape); break;
			case "drag": drag(float.Parse(argument)); break;
			case "frames": frames(int.Parse(argument)); return;
			case "show": show(); return;
			case "": return;
			default: Console.WriteLine("Commands: click NAME, escape, drag DX, frames N, show, quit"); return;
		}
		frames(framesAfterCommand);
	}

	public static void frames(int count)
	{
		for (int i = 0; i < count && !Application.hasQuit; i++)
			Engine.frame();
	}

	/// <summary>The first active object of that name with a button; a disabled button takes no click.</summary>
	public static GameObject find(string name) =>
		Engine.activeObjects().FirstOrDefault(g => g.name == name && g.GetComponent<Button>() != null);

	static void click(string name)
	{
		GameObject target = find(name);
		if (target == null)
			Console.WriteLine("No button called " + name);
		else if (target.GetComponent<Button>().enabled)
			try
			{
				target.GetComponent<Button>().onClick.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
	}

	static void drag(float dx)
	{
		PagedScroll scroll = UnityEngine.Object.FindObjectOfType<PagedScroll>();
		if (scroll == null)
		{
			Console.WriteLine("No paged menu here");
			return;
		}
		PointerEventData pointer = new PointerEventData { position = scroll.transform.position };
		scroll.OnBeginDrag(pointer);
		pointer.position += new Vector2(dx, 0);
		scroll.OnDrag(pointer);
		scroll.OnEndDrag(pointer);
	}

	static void show()
	{
		foreach (GameObject g in Engine.roots.ToArray())
			show(g, 0);
	}

	static void show(GameObject g, int depth)
	{
		if (!g.activeSelf)
			return;
		StringBuilder line = new StringBuilder(new string(' ', 2 * depth) + g.name);
		Text text = g.GetComponent<Text>();
		Button button = g.GetComponent<Button>();
		Image image = g.GetComponent<Image>();
		if (text)
			line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
		if (button)
			line.Append(" " + colour(button.colors.normalColor) + (button.enabled ? "" : " disabled"));
		else if (image)
			line.Append(" " + colour(image.color));
		if (image && image.sprite)
			line.Append(" " + image.sprite.name);
		if (g.transform.eulerAngles.z != 0)
			line.Append(" rotation " + g.transform.eulerAngles.z);
		if (g.transform.localScale != Vector3.one)
			line.Append(" scale " + g.transform.localScale);
		Console.WriteLine(line);
		foreach (Transform child in g.transform)
			show(child.gameObject, depth + 1);
	}

	/// <summary>The name of a colour of the game's main theme, or its values.</summary>
	static string colour(Color c) => c.Equals(Color.white) ? "white" :
		Enum.GetValues<GM.themeColours>().Where(name => GM.instance.getTheme(name).Equals(c)).Select(name => name.ToString()).FirstOrDefault() ?? c.ToString();
}
