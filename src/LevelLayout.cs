/*
 * Builds the puzzle grid for the current level and sizes the number pad beside it. Awake derives
 * tile spacing and tile size from the grid dimensions and the panel rect, then addPanel
 * instantiates one tile per progress value, choosing the prefab by tile type and wiring clicks to
 * LevelHandler. The grid and pad layouts are set from the same numbers, and the grid's left
 * padding is tweened from -600 to border, with animate applying each step, so it slides in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class LevelLayout : MonoBehaviour {

	[HideInInspector] public List<TileContents> tileList;
	public GameObject canvasPanel;
	public GameObject panelParent;
	public GameObject numberPad;
	public GameObject linkLineToggleGO;
	public Text hintsTotal;
	public GameObject buttonLockedPrefab;
	public GameObject buttonNormalPrefab;
	public GameObject buttonOffPrefab;

	/// <summary>
	/// Indexed by the larger grid dimension, so grids up to 12 tiles on a side are covered.
	/// </summary>
	private int[] tileSpacing = {
		0,
		0,
		0,
		8,
		8,
		7,
		6,
		5,
		4,
		3,
		3,
		3,
		3};
	private int border = 20;
	private int tileSize;
	private LevelHandler handler;
	private int spacing;
	private int currentWidth;
	private int currentHeight;
	private GridLayoutGroup glg;

	/// <summary>
	/// Starting left padding for the slide-in tween; it ends at border.
	/// </summary>
	private float val = -600;

	void Awake (){
		currentWidth = GM.instance. currentPack.getCurrentWidth ();
		currentHeight = GM.instance. currentPack.getCurrentHeight ();
		spacing = tileSpacing [Mathf.Max (currentHeight, currentWidth)];
		RectTransform panel = canvasPanel.GetComponent<RectTransform> ();
		float yStuff = spacing * (currentHeight - 1);
		float xStuff = spacing * (currentWidth - 1);
		float availableHeight = panel.rect.height - yStuff - border * 2;
		float availableWidth = panel.rect.width - xStuff - border * 2;
		availableWidth = Mathf.Min (availableWidth, panel.rect.width * 0.6f);
		float maxByHeight = availableHeight / currentHeight;
		float maxByWidth = availableWidth / currentWidth;
		// Example: 5x5 on a 1000x600 panel gives spacing 7, available height 600-28-40=532,
		// available width min(932, 600)=600, so tile size is min(106.4, 120) = 106.
		tileSize = (int)Mathf.Min(maxByHeight, maxByWidth);
		// Grids three or four tall are capped at 150 and 120 pixels.
		if (currentHeight == 3) {
			tileSize = Mathf.Min (tileSize, 150);
		}
		if (currentHeight == 4) {
			tileSize = Mathf.Min (tileSize, 120);
		}

		handler = GetComponent<LevelHandler> ();
		tileList = new List<TileContents> ();
		addPanel (GM.instance.currentLevel); //Enter the level number here
	}

	void addPanel(int levelNum) {
		int[] levelValues = GM.instance. currentPack.getProgressValues (levelNum);
		int i = 0;
		// Link and dot images are scaled by tileSize/100, e.g. 1.06 for 106-pixel tiles.
		Vector3 localSize = new Vector3 (tileSize, tileSize, tileSize) / 100;
		foreach (int v in levelValues) {
			GameObject tile;
			Pack.TileType tileType = GM.instance. currentPack.getTileType (levelNum, i);
			switch (tileType) {
			case Pack.TileType.LOCKED:
				tile = (GameObject)Instantiate (buttonLockedPrefab);
				break;
			case Pack.TileType.BLANK:
				tile = (GameObject)Instantiate (buttonOffPrefab);
				break;
			default:
				tile = (GameObject)Instantiate (buttonNormalPrefab);
				break;
			}
			// A prefab without TileContents still gets a null list entry, so tileList index always
			// matches tile index i.
			TileContents tileContents = tile.GetComponentInChildren<TileContents> ();
			if (tileContents != null) {
				tileContents.levelId = levelNum;
				tileContents.tileId = i;
				tileContents.linkIn.transform.localScale = localSize;
				tileContents.linkOut.transform.localScale = localSize;
				tileContents.dot.transform.localScale = localSize;
				if (tileType != Pack.TileType.BLANK) {
					tileContents.textLabel.fontSize = fontSizeFromTileSize (false, tileSize);
					// A value of zero leaves the label empty.
					if (v != 0)
	                    tileContents.textLabel.text = "" + v;
				}
			}
			tileList.Add (tileContents);

			if (tileContents != null && tileContents.thisTile != null && handler != null) {
				// tileContents is declared inside the loop, so each listener reports its own tile.
				tileContents.thisTile.onClick.AddListener (() => handler.tileSelection (tileContents));
			}
			tile.name = "Tile " + i++;
			tile.transform.SetParent (panelParent.transform);
			tile.transform.localScale = Vector3.one;
		}

		//Set up visible array
		glg = panelParent.GetComponent<GridLayoutGroup> ();
		glg.constraintCount = currentHeight;
		glg.padding.left = border;
		glg.spacing = new Vector2 (spacing, spacing);
		glg.cellSize = new Vector2 (tileSize, tileSize);

		RectTransform panel = canvasPanel.GetComponent<RectTransform>();
		GridLayoutGroup numGrid = numberPad.GetComponent<GridLayoutGroup>();

		// Continuing the 5x5 example: 40 + 5*113 - 7 = 598 pixels used; spacing (1000-598-15)/3/15
		// ≈ 8.6.
		float usedWidth = 2 * border + (currentWidth * (tileSize + spacing) - spacing);
		float spaceBuffer = (panel.rect.width - usedWidth - 15) / 3 / 15;
		numGrid.spacing = new Vector2 (spaceBuffer, spaceBuffer);
		float numPadWidth = panel.rect.width - usedWidth - 2 * numGrid.spacing.x - 15;
		float numPadHeight = panel.rect.height - 70 - 115 - 3 * numGrid.spacing.y;
		// Three columns by four rows; the example gives min(369.8/3, 389.2/4) ≈ 97.3.
		float numPadCell = Mathf.Min (numPadWidth / 3, numPadHeight / 4);
		numGrid.cellSize = new Vector2 (numPadCell, numPadCell);
		Text[] labels = numberPad.GetComponentsInChildren<Text>();
		foreach (Text t in labels) {
			t.fontSize = fontSizeFromTileSize (true, numPadCell);
		}

		hintsTotal.text = Soomla.Store.StoreInventory.GetItemBalance ("Hints").ToString ();

		DOTween.To (()=> val, x=> val = x, border, 0.5F).SetEase (Ease.OutSine).OnUpdate (animate);
	}

	/// <summary>
	/// 65% of the cell for the keypad or levels whose largest value is below 100, otherwise 50%; a
	/// 106 tile gives 68 or 53.
	/// </summary>
	private int fontSizeFromTileSize(bool isKeypad, float tileSize) {
		if (isKeypad || GM.instance.currentPack.getMaxValue (GM.instance.currentLevel) < 100) {
			return (int)(tileSize * 0.65f);
		} else {
			return (int)(tileSize * 0.5f);
		}
	}

	/// <summary>
	/// Runs on each tween update; the layout is marked for rebuild so the padding change takes
	/// effect.
	/// </summary>
	private void animate() {
		glg.padding.left = (int)val;		

		LayoutRebuilder.MarkLayoutForRebuild (panelParent.transform as RectTransform);

	}
}
