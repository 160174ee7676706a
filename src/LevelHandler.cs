/*
 * Runs one puzzle level in which the player types numbers into grid tiles and wins when the
 * numbers 1 up to the level's maximum sit in a chain of touching tiles, diagonals included. Awake
 * reads the level size, theme colours and saved link style, then builds two maps from the pack's
 * saved progress: values (tile id to number) and numbers (number to tile id, or a negative marker
 * for empty or duplicated). Input handlers for the number pad, bin, link toggle, tile and
 * background clicks write labels back to the pack with setTile, then redraw colours, link lines
 * and dots from those maps and rerun the win check. A win shows the next or last-level control and
 * starts a looping DOTween sequence that replays the chain, which nextLevel and clearAllEntries
 * kill. Once the pack marks the level complete, most handlers return early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

/*
 *
 * Entry point to an individual level. Everything is dealt with from here - calculations, checks, display of gui etc.
 */

public class LevelHandler : MonoBehaviour {

    /// <summary>
    /// Values are the font sizes used for the target number: 54 for up to two digits, 40 once it
    /// exceeds 99.
    /// </summary>
    public enum fontSize{
		TWO_DIGITS = 54,
		THREE_DIGITS = 40
	}

    /// <summary>
    /// Markers stored in numbers in place of a tile id; being negative, they fail tileInRange, so
    /// isAdjacent and makeLink never treat them as tiles.
    /// </summary>
    private enum TileState{ //number 0 is not included as this refers to a tile with no number in it
		EMPTY = -1,
		WRONG = -2
	}

	/// <summary>
	/// Cast to int, these are what is saved under the "link style" preference, and toggleLinks
	/// steps 1, 2, 3 and back to 1.
	/// </summary>
	private enum linkAndDotState{ ///* used for link and dot status / how much is visible
		LINE_AND_DOT = 1,		  ///* the order is also the order the user steps through when the button is clicked
		LINE_NO_DOT = 2,
		NEITHER = 3
	}

    public GameObject nextButton;
    public GameObject lastLevelGO;
    public GameObject maxValueBoxGO;
    public GameObject hintButtonGO;
    public GameObject hintAdButtonGO;

    public Text maxValue;                   //the target number shown at the top
    public Sprite linksNone;                //icons for the sizes and selection states of the buttons group
    public Sprite linksLine;
    public Sprite linksBlobs;
    public GameObject linkLineImage;
    public GameObject trashBinGO;

    /// <summary>
    /// Progress through this sequence is tracked by cheatPos: digits are matched in numberPadEntry,
    /// "bin" in clearEntry and "link" in toggleLinks, and the next digit after a full match picks
    /// an applyCheat case.
    /// </summary>
    private string[] cheatString = { "1", "3", "9", "7", "bin", "2", "6", "8", "4", "link" };
    private TileContents currentTile;
	private ColorBlock coloursOn;
	private ColorBlock coloursOff;
	private ColorBlock coloursWrong;
	private ColorBlock coloursLocked;

	private int levelSizeX; 				//X is horizontal here
	private int levelSizeY;
	/// <summary>
	/// Indexed by number from 1 to levelSizeX * levelSizeY: holds the tile id carrying that number,
	/// EMPTY if none, or WRONG if two or more tiles carry it.
	/// </summary>
	private int[] numbers;
	private List<TileContents> tiles;
	/// <summary>
	/// Indexed by tile id: the number in that tile as read from the pack's progress, 0 for blank;
	/// refreshed by setAllTileColours and setNumbers.
	/// </summary>
	private int[] values;
	/// <summary>
	/// True right after a tile is selected, so the next non-zero digit replaces the label instead
	/// of being appended.
	/// </summary>
	private bool startNewNumber = true;
	/// <summary>
	/// Straight links use scaleShort, three quarters of the prefab's y scale, while diagonal links
	/// keep the full scaleLong.
	/// </summary>
	private Vector3 scaleShort;
	private Vector3 scaleLong;
	/// <summary>
	/// Dots at the end of a run grow to dotScaleLarge, eleven times the prefab scale, in
	/// LINE_AND_DOT mode; see setDotSize.
	/// </summary>
	private Vector3 dotScaleSmall;
	private Vector3 dotScaleLarge;
	private Hints hintHandler;
	private linkAndDotState linkDotShowStatus;
    private Dialogue dialoguePanel;
    private int cheatPos = 0;

	/// <summary>
	/// The looping win animation, held here so nextLevel and clearAllEntries can kill it.
	/// </summary>
	Sequence seq;

	/// <summary>
	/// Builds the colour blocks from the theme, sizes both maps from the current level and takes
	/// link and dot scales from the first tile's prefabs before anything is drawn.
	/// </summary>
	void Awake () {
        DOTween.Init();

		coloursOn = ColorBlock.defaultColorBlock;
		coloursOn.normalColor = GM.instance.getTheme(GM.themeColours.ButtonSelected);
		coloursOn.highlightedColor = coloursOn.normalColor;

		coloursOff = ColorBlock.defaultColorBlock;
		coloursOff.normalColor = GM.instance.getTheme (GM.themeColours.ButtonBackground);

		coloursWrong = ColorBlock.defaultColorBlock;
		coloursWrong.normalColor = GM.instance.getTheme (GM.themeColours.ButtonWrong);
		
		coloursLocked = ColorBlock.defaultColorBlock;
		coloursLocked.normalColor = GM.instance.getTheme (GM.themeColours.ButtonLocked);

		levelSizeX = GM.instance.currentPack.getCurrentWidth ();
		levelSizeY = GM.instance.currentPack.getCurrentHeight ();

		// One extra slot lets a number n index numbers[n] directly; for a 5 by 5 grid the array
		// has 26 entries and this class never reads slot 0.
		numbers = new int[1 + levelSizeX * levelSizeY];
		tiles = GetComponent<LevelLayout> ().tileList;
		values = new int[levelSizeX * levelSizeY];

		scaleLong = tiles [0].linkIn.transform.localScale;
		scaleShort = new Vector3(scaleLong.x, scaleLong.y * 0.75f, scaleLong.z);
		
		dotScaleSmall = tiles [0].dot.transform.localScale;
        dotScaleLarge = new Vector3(dotScaleSmall.x * 11f, dotScaleSmall.y * 11f, dotScaleSmall.z);

        hintHandler = GetComponent<Hints>();
        dialoguePanel = Dialogue.Instance ();

        int maxV = GM.instance.currentPack.getMaxValue(GM.instance.currentLevel);
        maxValue.text = maxV.ToString();
        maxValue.fontSize = (int)fontSize.TWO_DIGITS;
        // A maximum of 100 or more needs three digits, so the smaller font is used.
        if(maxV > 99){
            maxValue.fontSize = (int)fontSize.THREE_DIGITS;
        }

        hintHandler.refreshNumHints();
        maxValueBoxGO.SetActive(true);
        lastLevelGO.SetActive(false);
        nextButton.SetActive(false);
        hintButtonGO.SetActive(true);
        hintAdButtonGO.SetActive(true);

		// Restores the saved link display mode, defaulting to lines with dots when nothing is
		// saved.
		linkDotShowStatus = (linkAndDotState)PlayerPrefs.GetInt ("link style", (int)linkAndDotState.LINE_AND_DOT);
		toggleLinkButtonIcon ((int)linkDotShowStatus);

		// Order matters: setAllTileColours fills values and numbers, which setAllLinks reads to
		// draw the chain, and setCompleteness then checks for a win.
		setAllTileColours ();
        setAllLinks();
        setCompleteness();
    }

	/// <summary>
	/// Digits build the selected tile's label: after selection the first non-zero digit replaces
	/// it, later digits append while the result stays at or below the level's maximum, and an
	/// overflowing digit starts a new number. With a maximum of 25 and label "2", pressing 3 gives
	/// "23", then pressing 4 gives 234, over 25, so the label becomes "4".
	/// </summary>
	public void numberPadEntry(int number){

        // A digit arriving after the whole sequence has matched runs a cheat, and any mismatch
        // resets the count; either way the digit is still entered into the tile below.
        if (cheatPos == cheatString.Length) {
            applyCheat(number);
            cheatPos = 0;
        } else if (cheatString[cheatPos] == number.ToString()) {
            cheatPos++;
        } else {
            cheatPos = 0;
        }

        if(GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
			return; }
		string currentValue = null;

		if(currentTile){
			currentValue = currentTile.textLabel.text; }

		if(currentValue != null){
			int textNum;
			// A failed parse leaves textNum at 0.
			Int32.TryParse(currentValue + number.ToString(), out textNum);

			//if the tile is "empty" or under the max value allowed
			if(!startNewNumber && textNum <= GM.instance.currentPack.getMaxValue(GM.instance.currentLevel))
                currentValue = currentValue + number.ToString();
            else if(number != 0){ //if the user has just selected the tile or is entering a number that's too big (0 must be the exception here)
                // getTile yields the tile's current number, as setLink also uses it, so that
                // number's slot is marked empty before the tile takes a new one.
                int tileId = GM.instance.currentPack.getTile(currentTile);
				if(numberInRange(tileId)) numbers[tileId] = (int)TileState.EMPTY; //a value past the grid has no slot
				currentValue = number.ToString();
			}
			
			currentTile.textLabel.text = currentValue;
            GM.instance.currentPack.setTile(currentTile);
            
			// A zero on a freshly selected tile leaves the label and startNewNumber unchanged, so
			// the next non-zero digit still replaces the label.
			if(number != 0 && textNum != 0)
				startNewNumber = false;
			
            // When the new number is in range and on no other tile, setLink also reruns the win
            // check through setCompleteness.
            setLink(currentTile);
        }
	}

    /// <summary>
    /// Each case is a debug shortcut keyed by the digit typed after the full sequence; digits 0, 8
    /// and 9 do nothing, and case 6 deletes every saved preference and quits.
    /// </summary>
    void applyCheat(int number){
        GM.print("Cheat " + number);
        switch (number) {
            case 1:
                completeLevel();
                break;
            case 2:
                completePack();
                break;
            case 3:
                Soomla.Store.StoreInventory.GiveItem("Hints", 500);
                break;
            case 4:
                Soomla.Store.StoreInventory.GiveItem("Pack Keys", 5);
                break;
            case 5:
                Soomla.Store.StoreInventory.GiveItem("com.obvavex.numberknot.noadverts", 1);
                break;
            case 6:                
                PlayerPrefs.Save();
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Application.Quit();
                break;
            case 7:
                Soomla.Store.StoreInventory.TakeItem("com.obvavex.numberknot.noadverts", 1);
                break;
        } 

 
    }

	public void clearEntry(){
        // After the full sequence (cheatPos equals the array length) a bin press resets it.
        if (cheatPos < cheatString.Length && cheatString[cheatPos] == "bin") { //handle cheat code
            cheatPos++;
        } else {
            cheatPos = 0;
        }

        if(GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
            return; }

        // Without a selected tile only the cheat counter above changes.
        if(currentTile != null && currentTile.textLabel != null){
            pulseTrashIcon ();
            currentTile.textLabel.text = string.Empty;
            GM.instance.currentPack.setTile(currentTile);

            //for instant visual feedback of the cleared entry (numbers are not cleared in tileContents gameobject until the end of the frame
            setAllTileColours();
            // Rebuilding everything instead of calling setLink also re-evaluates tiles that were
            // duplicates of the cleared number.
            setAllLinks();
            setCompleteness();
        }
    }

    /// <summary>
    /// Scales the bin icon to 1.2 over 0.1 s, then back to 1 after a further 0.1 s delay; this
    /// local sequence is not the seq field, so nextLevel does not kill it.
    /// </summary>
    public void pulseTrashIcon(){
        Sequence seq = DOTween.Sequence ();
        seq.Append (trashBinGO.transform.DOScale (new Vector3 (1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.InCubic));
        seq.Append (trashBinGO.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.1f).SetEase(Ease.InCubic).SetDelay(0.1f));
        seq.Play ();
    }

    /// <summary>
    /// Same pulse as pulseTrashIcon, applied to the link button image.
    /// </summary>
    public void pulseLinkLinkIcon(){
        Sequence seq = DOTween.Sequence ();
        seq.Append (linkLineImage.transform.DOScale (new Vector3 (1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.InCubic));
        seq.Append (linkLineImage.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.1f).SetEase(Ease.InCubic).SetDelay(0.1f));
        seq.Play ();
    }


    /// <summary>
    /// Cycles the link display mode, saves it, updates the button icon and redraws all links; the
    /// mode only changes how makeLink and setDotSize draw, not the puzzle state.
    /// </summary>
    public void toggleLinks(){
        if (cheatPos < cheatString.Length && cheatString[cheatPos] == "link") { //handle cheat code
            cheatPos++;
        } else {
            cheatPos = 0;
        }    

        if(GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
			return; }

		// Incrementing past NEITHER gives 4, which the check below wraps back to LINE_AND_DOT.
		linkDotShowStatus = ++linkDotShowStatus; //since enums are ++ attributes
		if ((int)linkDotShowStatus > (int)linkAndDotState.NEITHER)
			linkDotShowStatus = linkAndDotState.LINE_AND_DOT;

		PlayerPrefs.SetInt ("link style", (int)linkDotShowStatus);
		toggleLinkButtonIcon ((int)linkDotShowStatus);

		pulseLinkLinkIcon ();
		setAllLinks ();
	}

	/// <summary>
	/// Takes the mode as an int so Awake can pass the saved preference; LINE_AND_DOT shows
	/// linksBlobs, LINE_NO_DOT linksLine, NEITHER linksNone, and any other value leaves the sprite
	/// unchanged.
	/// </summary>
	public void toggleLinkButtonIcon(int buttonStatus){
		Image buttonImage = linkLineImage.GetComponent<Image> ();
		if(buttonStatus == (int)linkAndDotState.LINE_AND_DOT){
			buttonImage.sprite = linksBlobs;
		}
		if(buttonStatus == (int)linkAndDotState.LINE_NO_DOT){
			buttonImage.sprite = linksLine;
		}
		if(buttonStatus == (int)linkAndDotState.NEITHER){
			buttonImage.sprite = linksNone;
		}
	}
	
	/// <summary>
	/// Kills the win animation before moving on, then advances currentLevel and shows an advert
	/// before loading the levels scene.
	/// </summary>
	public void nextLevel(){
		if(seq != null){
			seq.Kill ();
			seq = null; }
		GM.instance.currentLevel++;
        Adverts.showAdvert();
        SceneManager.LoadScene("levels"); }

	/// <summary>
	/// Clicking off the grid drops the selection and redraws, so the former tile loses its selected
	/// colour.
	/// </summary>
	public void backgroundClicked(){
		if(GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
			return; }
		deselectTile ();
		setAllTileColours ();
		setAllLinks ();
	}

    /// <summary>
    /// Asks for confirmation, handing clearAllEntries to the dialog as the callback for the choice.
    /// </summary>
    public void resetGameGrid () {
        dialoguePanel.Choice("Start again?", clearAllEntries, true, 320, 160, "OK", "CANCEL");
    }

    //if the user wants to reset the level
	public void clearAllEntries(){
		// Stops the win animation first so its callbacks no longer show links or recolour tiles
		// after the reset.
		if(seq != null){
			seq.Kill ();
			seq = null;
		}
		deselectTile ();
		if(currentTile)
			currentTile.textLabel.text = string.Empty;
		// Only clickable, non-blank tiles are emptied, saved and re-enabled; NOT_CLICKABLE tiles
		// keep their label and are forced to the locked colour.
		for (int i = 0; i < levelSizeX * levelSizeY; i++) {
			Pack.TileType type = GM.instance.currentPack.getTileType (GM.instance.currentLevel, i);
			if (type != Pack.TileType.NOT_CLICKABLE && type != Pack.TileType.BLANK) {
                tiles [i].textLabel.text = string.Empty;
                GM.instance.currentPack.setTile(tiles[i]);
                setTileColour (tiles [i], coloursOff);
				tiles [i].thisTile.enabled = true; //enables usage of the tile
			}
			if (type == Pack.TileType.NOT_CLICKABLE) {
				setTileColour (tiles [i], coloursLocked, true); }

		}
		// setCompleteness stores the new completed state, so a reset level is no longer marked won
		// unless its remaining labels already complete the chain.
		setAllTileColours ();
		setAllLinks ();
		setCompleteness ();

	}

	/// <summary>
	/// Fills the current level from its stored solution, where entry i is the tile id that holds
	/// number i + 1, so an entry 0 of "12" puts 1 on tile 12; the usual redraw and win check
	/// follow.
	/// </summary>
	private void completeLevel(){
		for (int i = 0; i < GM.instance.currentPack.getMaxValue(GM.instance.currentLevel); i++) {
			int tileId;
			string tileIdString = GM.instance.currentPack.solution [GM.instance.currentLevel] [i];
			// An unparsable entry leaves tileId at 0.
			Int32.TryParse (tileIdString, out tileId);
            tiles [tileId].textLabel.text = (i + 1).ToString ();
            GM.instance.currentPack.setTile(tiles[tileId]);
		}

		setAllTileColours ();
		setAllLinks ();
		setCompleteness ();
	}

	/// <summary>
	/// Marks every level of the pack solved: for each level it switches currentLevel, stores a
	/// comma-joined progress string with each solution number at its tile position and sets the
	/// completed flag, then reloads the levels scene.
	/// </summary>
	public void completePack(){
        string[][] theSolution = GM.instance.currentPack.solution;
        // Each pass overwrites currentLevel, so it is left on the last level after the loop.
        for(int level = 0; level < GM.instance.currentPack.numLevels; level++){
            GM.instance.currentLevel = level;
            int width = GM.instance.currentPack.getCurrentWidth();
            int height = GM.instance.currentPack.getCurrentHeight ();
            // Tiles outside the solution stay null, which string.Join writes as empty fields; a 2
            // by 2 level solved by tiles 3, 2, 0 gives "3,,2,1".
            String[] progress = new string[width * height];
            for (int j = 0; j < theSolution[level].Length; j++) {
				int tileId = int.Parse (theSolution [level] [j]);
                progress[tileId] = (j + 1).ToString();
			}
            String values = string.Join(",", progress);
            GM.instance.currentPack.setProgressValues(level, values);
            GM.instance.currentPack.setLevelCompleted(level, true);
        }

        SceneManager.LoadScene ("levels");
	}

	//GUI buttons
    public void handleHint()
    {
        if (GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel))
        {
            return;
        }

        // Needs at least one hint in the store inventory; the first use only shows the explanation
        // and sets the flag, and later uses pass the selection, possibly null, with tiles and
        // values to the Hints component.
        if (Soomla.Store.StoreInventory.GetItemBalance("Hints") > 0)
        {
            int seenHints = PlayerPrefs.GetInt("seenHintExplanation"); //explains hints (once)
            GM.print("seen hints? : " + (seenHints == 0 ? "FALSE" : "TRUE"));
            if (seenHints == 0)
            {
                dialoguePanel.Info("<b>Hints Explained!</b><size=20>\n\n</size>Use a hint to correct your selected square.<size=16>\n\n</size>If no square is selected, one will be picked at random.<size=16>\n\n</size>Hints work towards our solution, so your solution may change.", true, 580, 430, "OK");
                PlayerPrefs.SetInt("seenHintExplanation", 1);
            }
            else
            {
                hintHandler.executeHint(currentTile, tiles, values);
            }
        }
    }

    //updates the gameMechanics when a tile is selected
    public void tileSelection(TileContents tileContents){
		if(GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
			return; }

		// Before the selection moves, the old tile gets the off colour when it is blank or holds
		// an in-range number that is not duplicated, otherwise the wrong colour.
		if(currentTile != null){
			int newValue = values [currentTile.tileId];
			setTileColour (currentTile, newValue == 0 || (numberInRange(newValue) && numbers [newValue] != (int)TileState.WRONG) ? coloursOff : coloursWrong);
		}

        setTileColour (tileContents, coloursOn);
		currentTile = tileContents;

		startNewNumber = true; //used to push existing number forwards to the left
		// setAllTileColours ends by re-highlighting currentTile, so the new selection keeps
		// coloursOn.
		setAllTileColours ();
		setAllLinks ();
	}

	/// <summary>
	/// Only the colour and the selection change; the label and both maps are untouched.
	/// </summary>
	public void deselectTile(){
        if (currentTile)
        {
            setTileColour (currentTile, coloursOff);
            currentTile = null;
        }
	}

	/// <summary>
	/// Redraws one tile after its label changed: old links at the tile and its neighbours are
	/// cleared, then if its number n is in range and on no other tile, both maps are updated and
	/// links are made to the tiles holding n - 1 and n + 1 when they touch.
	/// </summary>
	private void setLink(TileContents tile){
        int tileValue = GM.instance.currentPack.getTile(tile);

		clearLink(tile);
		if(!numberInRange(tileValue))
			return;

		// values is not re-read from the pack here, so its entry for this tile may still be the
		// old number, which the tile id check skips.
		if(isInGrid(tileValue, tile.tileId)) //check not in grid twice
			return;

		values [tile.tileId] = tileValue;
		numbers [tileValue] = tile.tileId;

		// A missing neighbouring number holds EMPTY or WRONG, which makeLink rejects through
		// isAdjacent.
		if(numberInRange(tileValue - 1)){
			makeLink (numbers [tileValue - 1], numbers [tileValue]); }

		if(numberInRange(tileValue + 1)){
			makeLink (numbers [tileValue], numbers [tileValue + 1]); }

		setAllDotSize ();
		setCompleteness ();
	}

	/// <summary>
	/// Rebuilds both maps from saved progress without touching colours; a number found on a second
	/// tile turns its slot WRONG, and further copies keep it WRONG.
	/// </summary>
	private void setNumbers(){

		//First, initialize
		for(int i = 1; i <= levelSizeX * levelSizeY; i++){
			numbers [i] = (int)TileState.EMPTY; }

		values = GM.instance.currentPack.getProgressValues(GM.instance.currentLevel);
	
        for (int tileId = 0; tileId < levelSizeX * levelSizeY; tileId++) {
			int tilePositionValue = values [tileId];

			if(tilePositionValue >= 1 && tilePositionValue <= levelSizeX * levelSizeY){
				if(numbers [tilePositionValue] == (int)TileState.EMPTY) //number has not been set yet
                    numbers [tilePositionValue] = tileId;
				else
					numbers [tilePositionValue] = (int)TileState.WRONG;
			}
		}
	}

    //highlights errors in the entries
	public void setAllTileColours(){
		// Rebuilds the maps like setNumbers while colouring: the first holder of a number gets the
		// off or locked colour, a second holder colours itself and the first wrong and marks the
		// slot WRONG, later copies are wrong, blanks are off, and numbers outside 1 to the tile
		// count are wrong.
		for(int i = 1; i <= levelSizeX * levelSizeY; i++){
			numbers [i] = (int)TileState.EMPTY; }

		values = GM.instance.currentPack.getProgressValues(GM.instance.currentLevel);
		for (int i = 0; i < levelSizeX * levelSizeY; i++) {
			int num = values [i];
			if (num >= 1 && num <= levelSizeX * levelSizeY) {
				switch (numbers [num]) {
				case (int)TileState.EMPTY: //if unset
					numbers [num] = i;
					Pack.TileType type = GM.instance.currentPack.getTileType (GM.instance.currentLevel, i);
					// Locked colour for NOT_CLICKABLE tiles and for tiles whose button was
					// disabled; force covers tiles with no button.
					setTileColour (tiles [i], (type == Pack.TileType.NOT_CLICKABLE || (tiles [i].thisTile != null && tiles [i].thisTile.enabled == false)) ? coloursLocked : coloursOff, true);
                    
                    break;
				case (int)TileState.WRONG: //if wrong
                    
                    setTileColour (tiles [i], coloursWrong);
					break;

				default: //if set
                    setTileColour (tiles [i], coloursWrong);
					setTileColour (tiles [numbers [num]], coloursWrong);
					numbers [num] = (int)TileState.WRONG;
					break;
				}

			} else if (num == 0) {
				setTileColour (tiles [i], coloursOff);
			} else {
				setTileColour (tiles [i], coloursWrong);
			}
		}

		// With no selection currentTile is null and force is false, so this does nothing.
		setTileColour (currentTile, coloursOn); //keep current tile selected
	}

	/// <summary>
	/// Each active link's rotation is turned back into the neighbour's id by getAdjacent;
	/// eulerAngles reports z between 0 and 360 and is rounded, so a linkIn set to 225 + 180 reads
	/// back as 45. The neighbour's matching link is hidden, and its dot too once it has no links
	/// left.
	/// </summary>
	private void clearLink(TileContents tile){
		int tileId = tile.tileId;
		int toNumber;

		if (tiles [tileId].linkIn.IsActive()) {
            if (getAdjacent(tileId, out toNumber, Mathf.RoundToInt(tile.linkIn.transform.eulerAngles.z)))
            {
                tiles[toNumber].linkOut.gameObject.SetActive(false);
                if (!tiles[toNumber].linkIn.IsActive())
                {
                    tiles[toNumber].dot.gameObject.SetActive(false);
                }
            }
		}
		if(tiles[tileId].linkOut.IsActive()){
			if (getAdjacent(tileId, out toNumber, Mathf.RoundToInt(tile.linkOut.transform.eulerAngles.z))){ 
                tiles[toNumber].linkIn.gameObject.SetActive(false);
                if (!tiles[toNumber].linkOut.IsActive())
                {
                    tiles[toNumber].dot.gameObject.SetActive(false);
                }
            }
		}
		tile.linkIn.gameObject.SetActive(false);
		tile.linkOut.gameObject.SetActive(false);
		tile.dot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets label scale as well, since the win animation pulses the labels.
	/// </summary>
	private void hideAllLinks(){
		for(int i = 0; i < levelSizeX * levelSizeY; i++){
			if(GM.instance.currentPack.getTileType(GM.instance.currentLevel, i) != Pack.TileType.BLANK){
				tiles [i].linkIn.gameObject.SetActive (false);
				tiles [i].linkOut.gameObject.SetActive (false);
				tiles [i].dot.gameObject.SetActive (false);
				tiles [i].textLabel.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Links each consecutive pair of numbers from 1 up to the tile count; makeLink draws only
	/// pairs whose tiles touch, so gaps, empty slots and WRONG slots break the line.
	/// </summary>
	public void setAllLinks(){
		hideAllLinks ();
		for (int i = 1; i < levelSizeX * levelSizeY; i++) {
			makeLink (numbers [i], numbers [i + 1]);
		}
		setAllDotSize ();
	}

	/// <summary>
	/// Empty and WRONG slots are negative and are skipped by tileInRange in setDotSize.
	/// </summary>
	private void setAllDotSize(){
		for (int i = 1; i <= levelSizeX * levelSizeY; i++) {
			setDotSize (numbers [i]);
		}
	}

	/// <summary>
	/// Linear scan of values for another tile carrying num; the tile itself is excluded.
	/// </summary>
	private bool isInGrid(int num, int tileId){
		for(int i = 0; i < levelSizeX * levelSizeY; i++){
			if(values[i] == num && i != tileId){
				return true; }
		}
		return false;
	}

	/// <summary>
	/// A win needs each pair i, i + 1 up to the level's maximum to sit on touching tiles, and the
	/// loop stops at the first failure; a maximum of 1 skips the loop and counts as won.
	/// </summary>
	public void setCompleteness(){
		setNumbers ();
		bool hasWon = true;
		int angle;
		
		for(int i = 1; hasWon && i < GM.instance.currentPack.getMaxValue(GM.instance.currentLevel); i++){
			hasWon = isAdjacent(numbers[i], numbers[i + 1], out angle);
		}

        maxValueBoxGO.SetActive(!hasWon);
		
        // The analytics event fires only on the change to complete, since the pack flag is written
        // just after.
        if(hasWon && !GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)){
            var d = new Dictionary<string, object> { { GM.instance.currentPack.title, GM.instance.currentLevel } };
            Analytics.CustomEvent("Level complete", d);
        }

        // Written on every call, so the flag can also go back to false.
        GM.instance.currentPack.setLevelCompleted (GM.instance.currentLevel, hasWon);
		// Before the last level the next button follows the result; on the last level lastLevelGO
		// does instead.
		if(GM.instance.currentLevel + 1 < GM.instance.currentPack.numLevels){
            nextButton.SetActive(hasWon);
            hintButtonGO.SetActive(!hasWon);
            hintAdButtonGO.SetActive(!hasWon);
		}
		if(GM.instance.currentLevel + 1 == GM.instance.currentPack.numLevels){
			lastLevelGO.SetActive(hasWon);
            hintButtonGO.SetActive(!hasWon);
            hintAdButtonGO.SetActive(!hasWon);
        }
		if (hasWon) {
			endingAnimation (); }
	}

    //iterates from 1 to the max value and lights up tiles one by one
	private void endingAnimation(){
		// Any running hint animation is finished first.
		if(Hints.seq != null){
			Hints.seq.Complete ();
		}
		deselectTile ();
		// After a one second pause the callback redraws, hides everything and lights number 1;
		// each number then shows its links and dot while its label pulses to 0.9, 1.2 and back to
		// 1 over 0.14 s, and SetLoops(-1) repeats this until seq is killed.
		seq = DOTween.Sequence ();
		seq.AppendInterval (1f);
		seq.AppendCallback (() => {
			setAllLinks();
			setAllTileColours();
			hideAllLinks();
			showLinks(1);
		});
		int numStars = GM.instance.currentPack.getMaxValue(GM.instance.currentLevel);

		for(int i = 1; i <= numStars; i++){
			// tileId is fixed when the sequence is built, from numbers as setCompleteness just
			// left it.
			int tileId = numbers[i];
			// A per-iteration copy: the lambda would otherwise capture the single loop variable i
			// and see its final value.
			int index = i;

			seq.AppendCallback (() => {
				showLinks (index); });
			seq.Append (tiles [tileId].textLabel.transform.DOScale (new Vector3 (0.9f, 0.9f, 1f), 0.02f).SetEase(Ease.InCubic));
			seq.Append (tiles [tileId].textLabel.transform.DOScale (new Vector3 (1.2f, 1.2f, 1f), 0.07f).SetEase(Ease.InCubic));
			seq.Append (tiles [tileId].textLabel.transform.DOScale (Vector3.one, 0.05f).SetEase(Ease.InCubic));
		}
		seq.SetLoops (-1);
		seq.Play ();
	}

	/// <summary>
	/// Draws the link from the previous number's tile into this one plus this tile's dot and forces
	/// the selected colour; number 1 has no incoming link.
	/// </summary>
	private void showLinks(int tileIndex){
		int tileId = numbers [tileIndex];
		if(tileIndex > 1){
			int prevTileId = numbers[tileIndex - 1];
			tiles [prevTileId].linkOut.gameObject.SetActive (true);
			tiles [tileId].linkIn.gameObject.SetActive (true);
		}
		tiles [tileId].dot.gameObject.SetActive(true);
		setTileColour (tiles [tileId], coloursOn, true);
	}

	/// <summary>
	/// Returns whether the two tile ids touch; when they do, tile1's outgoing link is turned to
	/// angle and tile2's incoming link to angle + 180, so each points at the other. In NEITHER mode
	/// the links and dots are set inactive instead.
	/// </summary>
	private bool makeLink(int tile1, int tile2){
		int angle = 0;
		bool makeLink = isAdjacent (tile1, tile2, out angle);
        bool dotsOn = linkDotShowStatus != linkAndDotState.NEITHER;

		if (makeLink) {
            tiles [tile1].linkOut.gameObject.SetActive (dotsOn);
			tiles [tile1].linkOut.gameObject.transform.eulerAngles = new Vector3 (0, 0, angle);
            tiles [tile2].linkIn.gameObject.SetActive (dotsOn);
			tiles [tile2].linkIn.gameObject.transform.eulerAngles = new Vector3 (0, 0, angle + 180);
            tiles [tile1].dot.gameObject.SetActive (dotsOn);
            tiles [tile2].dot.gameObject.SetActive (dotsOn);

			// Straight neighbours at 0, 90, 180 or 270 degrees get the shorter link; diagonals
			// keep the full length.
			Vector3 linkScaleAmount = (angle == 0 || angle == 90 || angle == 180 || angle == 270) ? scaleShort : scaleLong;
			tiles [tile1].linkOut.gameObject.transform.localScale = linkScaleAmount;
			tiles [tile2].linkIn.gameObject.transform.localScale = linkScaleAmount;
		}

		return makeLink;
	}

	/// <summary>
	/// Only a tile with exactly one active link, the end of a run, gets the large dot, and only in
	/// LINE_AND_DOT mode; every other tile id in range gets the small dot.
	/// </summary>
	private void setDotSize(int tileId){
		if (tileInRange (tileId)) {
			if((tiles [tileId].linkOut.gameObject.activeSelf && !tiles [tileId].linkIn.gameObject.activeSelf) || (!tiles [tileId].linkOut.gameObject.activeSelf && tiles [tileId].linkIn.gameObject.activeSelf)){
                if (linkDotShowStatus == linkAndDotState.LINE_AND_DOT) {
                    tiles[tileId].dot.transform.localScale = dotScaleLarge;
                } else {
					tiles [tileId].dot.transform.localScale = dotScaleSmall; }
			} else {
				tiles [tileId].dot.transform.localScale = dotScaleSmall;
			}
		}
	}

	/// <summary>
	/// The id step between tiles gives the direction, with levelSizeY as the stride between lines
	/// of the grid; for levelSizeY = 5, tile1 = 7 and tile2 = 1 give diff -6 = -5 - 1, so 45
	/// degrees.
	/// </summary>
	private bool isAdjacent(int tile1, int tile2, out int angle){ //determines if 2 tiles share an edge
		angle = -1;
		if (!tileInRange (tile1) || !tileInRange (tile2)) {
			return false; }
		// Rejects pairs whose positions within a line differ by more than one, which the id
		// difference alone would miss: with levelSizeY = 5, tiles 4 and 5 differ by 1 but 4 % 5 =
		// 4 and 5 % 5 = 0.
		if(Mathf.Abs(tile1 % levelSizeY - tile2 % levelSizeY) > 1){ //prevents wrapping errors
			return false; }
		int diff = tile2 - tile1;
		if(diff == -1){ //0 deg
			angle = 0; }
		if(diff == -levelSizeY - 1){ //45 deg
			angle = 45; }
		if(diff == -levelSizeY){ //90 deg
			angle = 90; }
		if(diff == -levelSizeY + 1){ //135 deg
			angle = 135; }
		if(diff == 1){ //180 deg
			angle = 180; }
		if(diff == levelSizeY + 1){ //225 deg
			angle = 225; }
		if(diff == levelSizeY){ //270 deg
			angle = 270; }
		if(diff == levelSizeY - 1){ //315 deg
			angle = 315; }

		return angle != -1;
	}

	/// <summary>
	/// Inverse of isAdjacent: turns an angle into the neighbouring id and reports whether that id
	/// is inside the grid; an unknown angle is logged and leaves tile2 at -1, so the result is
	/// false.
	/// </summary>
	private bool getAdjacent(int tile1, out int tile2, int angle){ //determines if 2 tiles share an edge
		tile2 = -1;
		switch(angle){
		case 0:
            tile2 = tile1 - 1;
            break;
        case 45:
			tile2 = tile1 - levelSizeY - 1;
            break;
        case 90:
			tile2 = tile1 - levelSizeY;
            break;
        case 135:
			tile2 = tile1 - levelSizeY + 1;
			break;
		case 180:
            tile2 = tile1 + 1;
            break;
        case 225:
			tile2 = tile1 + levelSizeY + 1;
            break;
        case 270:
			tile2 = tile1 + levelSizeY;
            break;
        case 315:
			tile2 = tile1 + levelSizeY - 1;
            break;
        default:
            GM.error("angle not found - " + angle);
            break;
        }
		return tileInRange (tile2);
	}
	
	/// <summary>
	/// Valid tile ids run from 0 to levelSizeX * levelSizeY - 1.
	/// </summary>
	private bool tileInRange(int n){ //true if tile id is within bounds
		return n < 0 ? false : n < levelSizeX * levelSizeY;
	}
	
	/// <summary>
	/// Numbers run from 1 to the tile count, matching the slots of numbers.
	/// </summary>
	private bool numberInRange(int n){ //true if entered number is within bounds
		return n < 1 ? false : n <= levelSizeX * levelSizeY;
	}

	/// <summary>
	/// Tiles with a button get the whole ColorBlock; without one, force tints the tile's Image with
	/// only the normal colour, and without force nothing changes.
	/// </summary>
	public static void setTileColour(TileContents t, ColorBlock colour, bool force = false){
		if(t != null && t.thisTile != null)
			t.thisTile.colors = colour;
        else if (force) // this is needed for tile emcompassed by the background layer and not framed by an actual tile
        {
            Image image = t.GetComponent<Image>();
			image.color = colour.normalColor;
        }
	}
}
