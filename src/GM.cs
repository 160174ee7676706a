using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game manager: one instance, kept across scene loads, that holds the packs, the pack and
/// level being played, and the colour themes.
/// </summary>
public class GM : MonoBehaviour
{
	public enum themeColours {ButtonSelected, ButtonBackground, ButtonWrong, ButtonLocked, GameSecondary};

	public static GM instance;

	public List<Pack> packs = new List<Pack>();			//in load order, so packs[id] has that id
	public Pack currentPack;								//null until a pack is opened
	public int currentLevel = -1;							//-1 when no level is open
	public bool reset = false;								//empties the store's goods on start, for testing
	public bool soomlaReady;
	public bool storeEnabled;

	///The main theme, indexed by themeColours
	private Color[] theme = {
		new Color(1f, 0.82f, 0.3f),		//ButtonSelected
		new Color(0.96f, 0.95f, 0.9f),	//ButtonBackground
		new Color(0.95f, 0.4f, 0.4f),	//ButtonWrong
		new Color(0.72f, 0.72f, 0.75f),	//ButtonLocked
		new Color(0.25f, 0.5f, 0.8f)};	//GameSecondary

	///A theme for each pack colour, indexed by themeColours
	public List<Color[]> packTheme = new List<Color[]> {
		new Color[] {new Color(1f, 0.82f, 0.3f), new Color(0.85f, 0.93f, 1f), new Color(0.95f, 0.4f, 0.4f), new Color(0.72f, 0.72f, 0.75f), new Color(0.25f, 0.5f, 0.8f)},
		new Color[] {new Color(1f, 0.82f, 0.3f), new Color(0.87f, 1f, 0.87f), new Color(0.95f, 0.4f, 0.4f), new Color(0.72f, 0.72f, 0.75f), new Color(0.3f, 0.65f, 0.35f)},
		new Color[] {new Color(1f, 0.82f, 0.3f), new Color(1f, 0.9f, 0.85f), new Color(0.95f, 0.4f, 0.4f), new Color(0.72f, 0.72f, 0.75f), new Color(0.8f, 0.4f, 0.3f)}};

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		foreach (TextAsset packFile in Resources.LoadAll<TextAsset>("Packs"))
		{
			Pack pack = new Pack(packFile);
			pack.loadProgress();
			packs.Add(pack);
		}
	}

	///<summary>A colour of the main theme, or of the current pack's theme</summary>
	public Color getTheme(themeColours colour, bool fromPackTheme = false)
	{
		if (fromPackTheme && currentPack != null)
			return packTheme[currentPack.colourId][(int)colour];
		return theme[(int)colour];
	}

	///<summary>Packs bought with a key and owned</summary>
	public int numPacksUnlocked()
	{
		int count = 0;
		foreach (Pack pack in packs)
			if (pack.buyCode != "free" && Soomla.Store.StoreInventory.GetItemBalance(pack.buyCode) > 0)
				count++;
		return count;
	}

	public int numPacksComplete()
	{
		int count = 0;
		foreach (Pack pack in packs)
			if (pack.isPackComplete())
				count++;
		return count;
	}

	public static void print(string message)
	{
		Debug.Log(message);
	}

	public static void error(string message)
	{
		Debug.LogError(message);
	}
}
