/*
 * Rebuilds the sub menu for GM.instance.currentPack on each launch: the old level buttons are
 * destroyed, then one clone per level is numbered and tinted with the main theme colour for that
 * level's state, and a click stores the level index in GM and loads the "levels" scene. back
 * clears the level index and swaps the sub menu canvas for the main one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Lists the current pack's levels, each coloured by its state; a level opens the "levels" scene.
/// </summary>
public class SubmenuLayout : MonoBehaviour
{
	public GameObject levelButtonPrefab;
	public GameObject levelContainer;
	public Text packTitle;

	///Button colour for each Pack.PackState
	private GM.themeColours[] stateColours = {GM.themeColours.ButtonBackground, GM.themeColours.ButtonSelected, GM.themeColours.GameSecondary};

	public void launch()
	{
		foreach (Transform child in levelContainer.transform)
			Destroy(child.gameObject);
		Pack pack = GM.instance.currentPack;
		packTitle.text = pack.title;
		for (int i = 0; i < pack.numLevels; i++)
		{
			GameObject button = Instantiate(levelButtonPrefab);
			button.name = "Level " + (i + 1);
			button.transform.SetParent(levelContainer.transform, false);
			button.GetComponentInChildren<Text>().text = (i + 1).ToString();
			Button b = button.GetComponent<Button>();
			ColorBlock colours = ColorBlock.defaultColorBlock;
			colours.normalColor = GM.instance.getTheme(stateColours[(int)pack.getLevelState(i)]);
			b.colors = colours;
			// Copied each pass: all the lambdas would otherwise share i and open level numLevels.
			int level = i;
			b.onClick.AddListener(() => openLevel(level));
		}
	}

	private void openLevel(int level)
	{
		GM.instance.currentLevel = level;
		SceneManager.LoadScene("levels");
	}

	public void back()
	{
		GM.instance.currentLevel = -1;
		MenuHandler handler = GetComponent<MenuHandler>();
		handler.subMenu.gameObject.SetActive(false);
		handler.mainMenu.gameObject.SetActive(true);
	}
}
