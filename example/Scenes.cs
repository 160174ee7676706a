// The two scenes, built as the engine would load them: the objects, the prefabs (templates under an
// inactive "Prefabs" object), the public fields a scene sets, and each button's click.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Each public method builds one whole scene, which Host registers under its name, and wires the
/// scene's components to each other through their public fields; the object names given here are
/// the ones Host's click command looks up.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Shown one on each of pages 4 to 6 of the menu, as helpPages[i - 4]: page 4 gets the first,
	/// page 6 the third.
	/// </summary>
	static readonly string[] helpPages = {
		"Fill the grid with the numbers 1 to the target, so that each number touches the next, diagonals too.",
		"Select a square, then type its number. Numbers in the wrong colour are repeated or too big.",
		"Stuck? A hint puts our number in a square and locks it there."};

	public static void menu()
	{
		// All the menu's handler components share this one object, so those that reach each other
		// with GetComponent find each other here, such as SubmenuLayout and MenuLayout finding
		// MenuHandler.
		GameObject handlers = make("Menu", null);
		MenuHandler menuHandler = handlers.AddComponent<MenuHandler>();
		MenuLayout layout = handlers.AddComponent<MenuLayout>();
		SubmenuLayout submenu = handlers.AddComponent<SubmenuLayout>();
		DifficultyButtonHandler badges = handlers.AddComponent<DifficultyButtonHandler>();
		EasterEggHandler eggs = handlers.AddComponent<EasterEggHandler>();
		// Templates go under this object, which is made inactive so that Host's show skips them;
		// MenuLayout and SubmenuLayout clone theirs with Instantiate from the fields that point at
		// them.
		GameObject prefabs = make("Prefabs", null);
		prefabs.SetActive(false);

		GameObject main = make("Main Menu", null);
		menuHandler.mainMenu = main.AddComponent<Canvas>();
		size(main, 800, 600);
		GameObject view = make("Scroll View", main);
		size(view, 800, 600);
		GameObject content = make("Content", view);
		// Seven pages of 800 make this 5600-wide strip; MenuLayout.scrollToPage divides the width
		// by the child count, 5600 / 7 = 800, to get one page's width.
		RectTransform contentRect = size(content, 5600, 600);
		// Anchored and pivoted at the left middle, so an x position is the distance of the left
		// edge from the view's left edge.
		contentRect.anchorMin = contentRect.anchorMax = contentRect.pivot = new Vector2(0, 0.5f);
		// Pages 0 to 2 hold pack buttons; MenuLayout parents each pack to page id / packsPerPage,
		// so with 4 a page these three take ids 0 to 11.
		layout.packPages = new GameObject[3];
		eggs.hotSpotLocations = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject page = make("Page " + i, content);
			RectTransform pageRect = size(page, 800, 600);
			pageRect.anchorMin = pageRect.anchorMax = pageRect.pivot = new Vector2(0, 0.5f);
			// With the same left anchor, page i starts at 800 * i: page 0 at 0, page 6 at 4800,
			// ending at the strip's 5600.
			pageRect.anchoredPosition = new Vector2(800 * i, 0);
			if (i < 3)
				layout.packPages[i] = make("Packs", page);
			if (i > 3)
				text("Help", page, helpPages[i - 4]);
			// Each page gets its own hotspot group, kept under the inactive Prefabs object rather
			// than on the page, and stored at the page's index in hotSpotLocations.
			GameObject hotSpots = make("Hotspots", prefabs);
			for (int h = 0; h < 3; h++)
				((RectTransform)make("Hotspot " + h, hotSpots).transform).anchoredPosition = new Vector2(250 * h - 250, 150 * (h % 2) - 200);
			eggs.hotSpotLocations[i] = hotSpots;
		}
		// Page 3 is the one page that got neither packs nor help, and pages were added in order,
		// so child 3 of the strip is that page; it becomes the store page.
		GameObject store = content.transform.GetChild(3).gameObject;
		StorePageHandler prices = store.AddComponent<StorePageHandler>();
		text("No Adverts", store, "No adverts");
		// The price labels start empty until StorePageHandler.updateItemPrice writes a market
		// price into them.
		prices.noAdvertsPriceLabel = text("No Adverts Price", store);
		text("Hints Pack", store, "50 hints");
		prices.hintsPackPriceLabel = text("Hints Pack Price", store);
		button("Gain Hints", store, menuHandler.gainHints, "Watch an advert for 3 hints");
		eggs.scrollContents = content;

		GameObject bar = make("Scrollbar", main);
		PagedScrollbar scrollbar = bar.AddComponent<PagedScrollbar>();
		scrollbar.bannerCategoryGrp = make("Banner", main);
		scrollbar.bannerCategoryTxt = text("Banner Text", scrollbar.bannerCategoryGrp).gameObject;
		// The scroll sits on the view and moves content; MenuLayout later sets its childrenCount
		// from content's seven children.
		PagedScroll scroll = view.AddComponent<PagedScroll>();
		scroll.content = contentRect;
		scroll.horizontalScrollbar = scrollbar;
		layout.pagedScroll = scroll;
		// button returns the Button, so .gameObject is the Keys object itself and the counter text
		// becomes its child; the same holds for the Hints counter below.
		layout.keysTotal = text("Keys Total", button("Keys", main, menuHandler.explainKeysPopup).gameObject);
		layout.hintsTotal = text("Hints Total", button("Hints", main, menuHandler.explainHintsPopup).gameObject);

		// The sub menu is hidden once built; SubmenuLayout.back hides it again and shows the main
		// canvas, reaching both through the MenuHandler fields set here.
		GameObject sub = make("Sub Menu", null);
		menuHandler.subMenu = sub.AddComponent<Canvas>();
		submenu.packTitle = text("Title", sub);
		submenu.levelContainer = make("Levels", sub);
		button("Back", sub, submenu.back, "Back");
		sub.SetActive(false);
		// Each scene builds its own pop-up, which Dialogue.Instance later finds by type.
		dialogue();

		GameObject blob = make("Blob", prefabs);
		BlobContents blobContents = blob.AddComponent<BlobContents>();
		blobContents.blobOffImage = image("Off", blob);
		blobContents.blobOnImage = image("On", blob);
		// blobOn is the On image's own object, hidden so that a fresh dot starts in its off look.
		blobContents.blobOn = blobContents.blobOnImage.gameObject;
		blobContents.blobOn.SetActive(false);
		scrollbar.blobPrefab = blob;

		GameObject pack = make("Pack", prefabs);
		// The name matches the parent's, so the Image and Button go on the Pack object itself; it
		// gets no click here because MenuLayout adds one to each clone, calling
		// MenuHandler.startLevel with that pack's id.
		button("Pack", pack, null);
		ButtonContents packContents = pack.AddComponent<ButtonContents>();
		packContents.playButtonGO = make("Play", pack);
		packContents.playNameLabel = text("Name", packContents.playButtonGO);
		packContents.playDetailsLabel = text("Solved", packContents.playButtonGO);
		packContents.playGridLabel = text("Grid", packContents.playButtonGO);
		packContents.buyButtonGO = make("Buy", pack);
		packContents.buyNameLabel = text("Name", packContents.buyButtonGO);
		packContents.buyNumLevelsLabel = text("Levels", packContents.buyButtonGO);
		packContents.buyGridLabel = text("Grid", packContents.buyButtonGO);
		packContents.buyDetailsLabel = text("Details", packContents.buyButtonGO);
		packContents.keyIcon = image("Key", packContents.buyButtonGO);
		// The price text sits under the key icon, where MenuLayout finds it with
		// GetComponentInChildren and writes the pack's key cost.
		text("Price", packContents.keyIcon.gameObject);
		// Play, Buy and Soon are all active in the template; MenuLayout switches each on or off
		// per pack.
		packContents.soonButtonGO = make("Soon", pack);
		text("Label", packContents.soonButtonGO, "COMING SOON");
		packContents.completedIcon = image("Completed", pack).gameObject;
		layout.packButtonPrefab = pack;

		GameObject badge = make("Difficulty", prefabs);
		DifficultyButtonContents badgeContents = badge.AddComponent<DifficultyButtonContents>();
		// Same name as the parent again, so this Button sits on the badge root.
		badgeContents.button = button("Difficulty", badge, null);
		badgeContents.difficultyIcon = image("Icon", badge).gameObject;
		badgeContents.speechBubble = image("Bubble", badge).gameObject;
		badgeContents.difficultyTxt = text("Text", badgeContents.speechBubble);
		badgeContents.speechBubble.SetActive(false);
		// Each sprite carries its difficulty as its name, which Host's show prints beside the
		// image.
		badgeContents.difficultySprite_easy = new Sprite { name = "easy" };
		badgeContents.difficultySprite_medium = new Sprite { name = "medium" };
		badgeContents.difficultySprite_hard = new Sprite { name = "hard" };
		badgeContents.difficultySprite_severe = new Sprite { name = "severe" };
		badgeContents.difficultyColor_easy = new Color(0.4f, 0.8f, 0.4f);
		badgeContents.difficultyColor_medium = new Color(0.95f, 0.75f, 0.3f);
		badgeContents.difficultyColor_hard = new Color(0.95f, 0.5f, 0.3f);
		badgeContents.difficultyColor_severe = new Color(0.8f, 0.25f, 0.3f);
		badges.buttonPrefab = badge;

		// The level template has no label text, so Number is the only Text under it, which
		// SubmenuLayout.launch finds with GetComponentInChildren to write the level number.
		GameObject level = make("Level", prefabs);
		button("Level", level, null);
		text("Number", level);
		submenu.levelButtonPrefab = level;

		GameObject egg = make("Egg", prefabs);
		EasterEggButtonContents eggContents = egg.AddComponent<EasterEggButtonContents>();
		eggContents.button = button("Egg", egg, null);
		eggContents.knotImage = image("Knot", egg).gameObject;
		eggContents.firstTimeKnotImage = image("First Knot", egg).gameObject;
		eggContents.sparkleImage = image("Sparkle", egg);
		eggs.easterEggPrefabs = new[] { egg };
	}

	public static void levels()
	{
		// LevelLayout, LevelHandler, Hints and BackButtonHandler share one object because Hints
		// reaches LevelLayout and LevelHandler with GetComponent.
		GameObject handlers = make("Level", null);
		LevelLayout layout = handlers.AddComponent<LevelLayout>();
		LevelHandler level = handlers.AddComponent<LevelHandler>();
		handlers.AddComponent<Hints>();
		BackButtonHandler back = handlers.AddComponent<BackButtonHandler>();
		GameObject prefabs = make("Prefabs", null);
		prefabs.SetActive(false);

		GameObject canvas = make("Level Canvas", null);
		canvas.AddComponent<Canvas>();
		size(canvas, 1024, 600);
		layout.canvasPanel = make("Panel", canvas);
		RectTransform panel = (RectTransform)layout.canvasPanel.transform;
		// Anchors at the two corners with a zero size delta stretch the panel to exactly the
		// canvas, 1024 by 600.
		panel.anchorMin = Vector2.zero;
		panel.anchorMax = new Vector2(1, 1);
		panel.sizeDelta = Vector2.zero;
		// Added first, so it is the panel's first child and lies under everything added after it;
		// taps on empty panel space reach backgroundClicked.
		button("Background", layout.canvasPanel, level.backgroundClicked);
		layout.panelParent = make("Grid", layout.canvasPanel);
		layout.panelParent.AddComponent<GridLayoutGroup>();
		layout.numberPad = make("Keypad", layout.canvasPanel);
		layout.numberPad.AddComponent<GridLayoutGroup>();
		// The order fixes the child indices used below: Bin is child 9, 0 is child 10 and Links
		// child 11.
		foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "Bin", "0", "Links" })
		{
			// Declared inside the loop, so each digit key's lambda keeps its own copy: key "7"
			// calls numberPadEntry(7); declared outside, every lambda would read the last value
			// TryParse wrote, the 0 from failing on "Links".
			int digit;
			// A digit calls numberPadEntry with it; otherwise Bin clears the entry and the only
			// other key, Links, toggles the links.
			UnityAction press = int.TryParse(key, out digit) ? () => level.numberPadEntry(digit) : key == "Bin" ? level.clearEntry : level.toggleLinks;
			button(key, layout.numberPad, press, key);
		}
		level.trashBinGO = layout.numberPad.transform.GetChild(9).gameObject;
		// The Links key serves both as LevelHandler's link image and as LevelLayout's toggle.
		level.linkLineImage = layout.linkLineToggleGO = layout.numberPad.transform.GetChild(11).gameObject;
		level.linksNone = new Sprite { name = "links none" };
		level.linksLine = new Sprite { name = "links line" };
		level.linksBlobs = new Sprite { name = "links and dots" };
		level.maxValueBoxGO = make("Target", layout.canvasPanel);
		level.maxValue = text("Max Value", level.maxValueBoxGO);
		level.hintButtonGO = button("Hint", layout.canvasPanel, level.handleHint).gameObject;
		layout.hintsTotal = text("Hints Total", level.hintButtonGO);
		// The rewarded advert is shown directly; Adverts gives its 3 hints only when it is watched
		// to the end.
		level.hintAdButtonGO = button("Hint Advert", layout.canvasPanel, Adverts.showRewardedAdvert, "Watch an advert for 3 hints").gameObject;
		button("Reset", layout.canvasPanel, level.resetGameGrid, "Reset");
		level.nextButton = button("Next", layout.canvasPanel, level.nextLevel, "Next").gameObject;
		// Last Level and Back both run the same back handler.
		level.lastLevelGO = button("Last Level", layout.canvasPanel, back.backButtonHandler, "Pack solved! Back to the menu").gameObject;
		button("Back", layout.canvasPanel, back.backButtonHandler, "Back");
		dialogue();

		// Only the normal tile gets a Button; locked and blank tiles leave thisTile null, so
		// Hints.canEdit rejects them and no hint targets them.
		layout.buttonNormalPrefab = tile("Tile", prefabs, true);
		layout.buttonLockedPrefab = tile("Locked Tile", prefabs, false);
		layout.buttonOffPrefab = tile("Blank Tile", prefabs, false);
	}

	static GameObject tile(string name, GameObject prefabs, bool clickable)
	{
		GameObject tile = make(name, prefabs);
		tile.AddComponent<Image>();
		TileContents contents = tile.AddComponent<TileContents>();
		if (clickable)
			contents.thisTile = tile.AddComponent<Button>();
		contents.linkIn = image("Link In", tile);
		contents.linkOut = image("Link Out", tile);
		contents.dot = image("Dot", tile);
		// The link parts and the dot start hidden, and the Number text is added after them so it
		// lies on top.
		foreach (Image part in new[] { contents.linkIn, contents.linkOut, contents.dot })
			part.gameObject.SetActive(false);
		contents.textLabel = text("Number", tile);
		return tile;
	}

	static void dialogue()
	{
		GameObject root = make("Dialogue", null);
		Dialogue dialogue = root.AddComponent<Dialogue>();
		dialogue.panel = make("Panel", root);
		// The shade is the panel's first child, so the box built after it lies on top and only
		// taps beside the box reach backgroundClicked.
		button("Shade", dialogue.panel, dialogue.backgroundClicked);
		GameObject box = make("Box", dialogue.panel);
		dialogue.box = (RectTransform)box.transform;
		// Dialogue's show activates only the icon at the index it is given, so -1 shows none.
		dialogue.icons = new[] { "Key Icon", "Easy Icon", "Medium Icon", "Hard Icon", "Severe Icon" }.Select(n => image(n, box).gameObject).ToArray();
		dialogue.messageLabel = text("Message", box);
		// OK gets no label through button, so its Label text is made here and kept as okLabel for
		// Info and Choice to rewrite.
		dialogue.okLabel = text("Label", button("OK", box, dialogue.ok).gameObject);
		dialogue.cancelButtonGO = button("Cancel", box, dialogue.cancel).gameObject;
		dialogue.cancelLabel = text("Label", dialogue.cancelButtonGO);
	}

	static GameObject make(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		// SetParent with false keeps the new object's local position, rotation and scale rather
		// than its world placement; with no parent it stays a root object.
		if (parent != null)
			g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>
	/// Only the size changes; anchors and pivot are left for the caller to set, as the strip and
	/// pages do.
	/// </summary>
	static RectTransform size(GameObject g, float width, float height)
	{
		RectTransform rect = (RectTransform)g.transform;
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	/// <summary>
	/// The value defaults to empty for labels that handlers fill in later.
	/// </summary>
	static Text text(string name, GameObject parent, string value = "")
	{
		Text text = make(name, parent).AddComponent<Text>();
		text.text = value;
		return text;
	}

	static Image image(string name, GameObject parent) => make(name, parent).AddComponent<Image>();

	/// <summary>A button on its own object, or on the parent itself when it has the same name.</summary>
	static Button button(string name, GameObject parent, UnityAction onClick, string label = null)
	{
		// Reusing the parent when the names match is how the Pack, Difficulty, Level and Egg
		// templates carry their Button on the root, where GetComponent<Button> on a clone finds
		// it.
		GameObject g = parent != null && parent.name == name ? parent : make(name, parent);
		g.AddComponent<Image>();
		Button button = g.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		// A label adds a child Text called Label under the button.
		if (label != null)
			text("Label", g, label);
		return button;
	}
}
