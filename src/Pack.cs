using System.Xml;
using UnityEngine;
///<summary>
///	This class handles the loading, generation and manipulation of a puzzle pack.
///</summary>
public class Pack
{
	public enum PackState{EMPTY,STARTED,COMPLETED};		///The possible states of a pack	
	public enum TileType{LOCKED,BLANK,EDITABLE,EDITED,NOT_CLICKABLE=LOCKED};	///The possible values for a tile
	
	public int id;											///Pack ID
	public int colourId;									///Pack colour
	public string title;									///Pack title
	public string buyCode = string.Empty;
	public string description;								///Pack Description

	private static int idCounter = 0;

	public int averageDifficulty;							///Average difficulty of the levels in the pack
	public int numLevels;									///Number of levels in the pack
	private int[][] levels;									///2D array of all the levels
	private Vector2[] size;									///2D arrays of all the sizes of levels
	private int[][] progress;								///2D array of progress values
	public string[][]solution;								///2D array of 2D arrays of solutions (readonly answers)

	private bool[] completed;
	
	public ButtonContents buttonContent;					//The button controlling thepack (gives access to various bits)
	
	public Pack(TextAsset textAsset)
	{
		// The id is taken before loading, so a pack that fails to load still uses one up; ids
		// follow construction order across all packs.
		id = idCounter++;
		if (!loadData(textAsset))//load the data
			GM.error("Problem loading "+textAsset.name);
	}
	
	///<summary>Loads the pack data from the xml in the text asset</summary>
	public bool loadData(TextAsset textAsset)
	{
		if (textAsset == null)
			return false;
		//Load file as XMl
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external DTDs and entities named in the XML are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(textAsset.text);
		
		//Find pack tag
		XmlNodeList packList = xmlDoc.GetElementsByTagName ("pack");
		if (packList.Count<1)//pack tag not there - not a valid pack
		{
			GM.error("Missing <pack> from : "+textAsset.name);
			return false;
		}
		//get the attributes
		XmlNode pack = packList.Item(0);
		// A non-numeric colour falls back to 0, but a missing colour attribute makes the indexer
		// return null and throws. The same holds for title, description, buyCode and difficulty.
		if (!int.TryParse(pack.Attributes["colour"].Value,out colourId))	//colour
			colourId = 0;
		// Clamps to the last theme index. An empty packTheme list gives -1.
		colourId = Mathf.Min(colourId,GM.instance.packTheme.Count-1);
		title = pack.Attributes["title"].Value;												//title
		description = pack.Attributes["description"].Value;									//description
		buyCode = pack.Attributes["buyCode"].Value;

		if (!int.TryParse(pack.Attributes["difficulty"].Value,out averageDifficulty))
			averageDifficulty = 1;
		
		//Get list of levels
		XmlNodeList levelslist = xmlDoc.GetElementsByTagName("level");
		numLevels = levelslist.Count;	//how many levels in pack
		size = new Vector2[numLevels];	//create array for sizes
		levels = new int[numLevels][];	//create blank levels array
		progress = new int[numLevels][];	//create blank progress array
		completed = new bool[numLevels]; //create completed levels array
		solution = new string[numLevels][];//create values array
		
		//Parse the grid string
		int progressIndex = 0;
		foreach (XmlNode levelNode in levelslist)
		{
			int w,h;
			// Returning false part way through leaves later entries of levels, progress and
			// solution null while numLevels still counts them.
			if (!int.TryParse(levelNode.Attributes["width"].Value,out w))	//width
				return false;
			if (!int.TryParse(levelNode.Attributes["height"].Value,out h))	//height
				return false;
			
			
			size[progressIndex] = new Vector2(w,h);
			string s=levelNode.SelectSingleNode("grid").InnerText;					//grid
			string[] separators = {","};
			// StringSplitOptions.None keeps empty entries, so "1,,2" fails TryParse and rejects
			// the pack. The tile count is never checked against width*height.
			string[] tileStrings = s.Split(separators,System.StringSplitOptions.None);
			levels[progressIndex]= new int[tileStrings.Length];//grid
			progress[progressIndex]= new int[tileStrings.Length];//progress
			for (int j=0;j<tileStrings.Length;j++)
			{
				if (!int.TryParse(tileStrings[j],out levels[progressIndex][j]))
					return false;
				// Progress starts equal to the master grid; isLevelEmpty depends on this to report
				// EMPTY.
				progress[progressIndex][j]=levels[progressIndex][j];//start from the master value
			}
			//Parse the values string
			s=levelNode.SelectSingleNode("values").InnerText;						//answer
			// Solutions stay as strings and are not checked against the grid length.
			solution[progressIndex] = s.Split(separators,System.StringSplitOptions.None);//convert String to values
			progressIndex++;
		}
		return true;
	}
	
	public void setTile(TileContents tileContent)
	{
		int levelId = tileContent.levelId;
		int tileId = tileContent.tileId;
		int val;
		// A blank or non-numeric label stores 0, which getTileType then reports as EDITABLE again.
		if (!int.TryParse(tileContent.textLabel.text,out val))//convert string to int
			val = 0;
		if (levelId<0 || levelId >= numLevels)//range check
		{
			GM.error("Level requested out of range "+levelId);
			return;
		}
		if (tileId<0 || tileId >= progress[levelId].Length)//range check
		{
			GM.error("Tile requested out of range "+tileId);
			return;
		}
		progress[levelId][tileId]=val;//update the data
	}

	///<summary>Gets the numeric value at the indicated location</summary>
	public int getTile(TileContents tileContent)
	{
		int levelId = tileContent.levelId;//which level is the tile on
		int tileId = tileContent.tileId;//which tile is it
		
		if (levelId<0 || levelId >= numLevels)//range check
		{
			GM.error("Level requested out of range "+levelId);
			return 0;
		}
		if (tileId<0 || tileId >= progress[levelId].Length)//range check
		{
			GM.error("Tile requested out of range "+tileId);
			return 0;
		}
		return progress[levelId][tileId];
	}
	
	///<summary>Gets the type of tile at the given location. EDITABLE are the only ones you can set. EDITED are already set, LOCKED and BLANK are set as part of the game</summary>
	public TileType getTileType(int levelId, int tileNum)
	{
		// Master encoding: -1 is a blank cell, any other non-zero value is locked, and 0 is
		// editable. A progress value of 0 means the player has not filled it.
		if (levels[levelId][tileNum]==-1)//empty tiles
			return TileType.BLANK;
		else if (levels[levelId][tileNum]!=0)//locked tiles
			return TileType.LOCKED;
		else if (progress[levelId][tileNum]==0)//editable tiles that the player has not edited
			return TileType.EDITABLE;
		else //editable tiles the player has altered
			return TileType.EDITED;
	}

	///<summary>Determine the state of a level - complete - started but incomplete - not attempted</summary>
	public PackState getLevelState(int levelId)
	{
		// A completed flag wins even if the progress still matches the master grid.
		if (completed[levelId])
			return PackState.COMPLETED;
		return isLevelEmpty(levelId)?PackState.EMPTY:PackState.STARTED;
	}

	///<summary>Detect if the level has been touched by the player</summary>
	private bool isLevelEmpty(int levelId)
	{
		// A level counts as empty only while every progress value equals its master value.
		for (int i=0;i<levels[levelId].Length;i++)////Loop through the level
			if ( progress[levelId][i] !=  levels[levelId][i] )//if it is different in any way return false (have started)
				return false;
		return true;
	}
	
	///<summary>Number of tiles that can be edited - used for progress bar</summary>
	public  int getMaxValue(int levelId)//number of tiles that can be edited
	{
		int count = 0;
		// Locked tiles are counted too, since only BLANK is excluded. For example, master -1,3,0,0
		// gives 3.
		for (int i=0;i<levels[levelId].Length;i++)
			if (getTileType(levelId,i)!=TileType.BLANK)
				count++;
		return count;
	}
	
	///<summary>Simple getter</summary>
	public int[] getProgressValues(int _level)
	{
		if (_level<0 || _level>=numLevels)
		{
			GM.error("Level requested out of range "+_level);
			return null;
		}
		return progress[_level];
	}

	///<summary>Is the pack completed yet?</summary>
	public bool isPackComplete()
	{
		// With zero levels, a pack counts as complete.
		return (getNumLevelsCompleted()==numLevels);
	}
	
	///<summary>how many levels have been completed</summary>
	public uint getNumLevelsCompleted()
	{
		uint numComplete = 0;
		for (int i=0;i<numLevels;i++)
			if (isLevelCompleted(i))
				numComplete++;
		return numComplete;
	}
	
	///<summary>is the specific level complete?</summary>
	public bool isLevelCompleted(int levelNum)
	{
		return completed[levelNum];
	}
	
	///<summary>Mark level as completed</summary>
	public void setLevelCompleted(int levelNum, bool complete)
	{
		// Every call rewrites the whole pack's progress and flags, then flushes PlayerPrefs to
		// disk.
		completed[levelNum]=complete;
		saveProgress();//save it
		PlayerPrefs.Save();
	}
	
	///<summary>Generate a string to save the game progress</summary>
	public string getProgressString(int _currentLevel)
	{
		if (progress == null)
			return null;
		int len = progress[_currentLevel].Length;
		string[] progressStrings = new string[len];
		for (int i=0;i<len;i++)
		{
			// Only filled editable tiles are written; all others become empty entries and revert
			// to master on load. For example, master 3,0,0 with progress 3,5,0 gives ",5,".
			if (progress[_currentLevel][i]!=0 && levels[_currentLevel][i] == 0)//if not background and editable tile and has been edited
				progressStrings[i]=progress[_currentLevel][i].ToString();//record it
			else
				progressStrings[i]=string.Empty;//otherwise store empty string
		}
		return string.Join(",",progressStrings);//create CSV string
	}

	///<summary>Take a string of values and assign the progress array with it</summary>
	public void setProgressValues(int _currentLevel,string _progress)
	{
		if (progress == null || _currentLevel<0 || _currentLevel>=numLevels)
		{
			GM.error("Attempt to set progress failed on level "+_currentLevel);
			return;
		}
		// Saved entries past the level's tile count are ignored.
		string[] progressStrings = _progress.Split(',');//Convert from CSV
		for (int i=0;i<progressStrings.Length && i<progress[_currentLevel].Length;i++)
		{
			int val = 0;
			// Empty entries fail to parse and restore the master value.
			if (!int.TryParse(progressStrings[i],out val))//convert each value
				progress[_currentLevel][i] = levels[_currentLevel][i];//or revert to the master level value
			else
				progress[_currentLevel][i]=val;
		}
	}
	
	///<summary>Clear the game progress array</summary>
	public void clearProgress()
	{
		if (levels==null)
		{
			GM.error ("Levels not yet loaded");
			return;
		}
		progress = new int[numLevels][];
		completed = new bool[numLevels];
		for (uint i=0;i<numLevels;i++)
		{
			int len = levels[i].Length;//get how long
			progress[i] = new int[len];//create progress
			for (uint j=0;j<(uint)len;j++)//for each tile
			{
				progress[i][j] = levels[i][j];//store the master bit
			}
			completed[i]=false;
		}
	}
	
	///<summary>Save current game progress array into the player prefs</summary>
	public void saveProgress()
	{
		if (progress == null) return;
		string[] progressStrings = new string[numLevels];
		for (int i=0;i<numLevels;i++)
			progressStrings[i] = getProgressString(i);
		// The key is built from the title, so packs sharing a title share saved data. Levels are
		// joined with '^' and tiles with ','.
		PlayerPrefs.SetString("pack "+title,string.Join("^",progressStrings));//create CSV string
		
		
		string[] completedStrings = new string[numLevels];
		for (int i=0;i<numLevels;i++)
			completedStrings[i] = completed[i]?"1":"0";
		PlayerPrefs.SetString("pack "+title+" completed",string.Join("^",completedStrings));//create CSV string
	}
	
	///<summary>Load progress saved into the playerprefs into the progress array</summary>
	public void loadProgress()
	{
		
		string progRaw = PlayerPrefs.GetString("pack "+title,string.Empty);
		// With no saved key, the empty string splits into one empty entry, which only resets tile
		// 0 of level 0 to its master value. Extra saved levels are rejected by setProgressValues
		// with an error.
		string[] progressStrings = progRaw.Split('^');
		int level = 0;
		foreach (string p in progressStrings)
		{
			setProgressValues(level++,p);
		}
		
		progRaw = PlayerPrefs.GetString("pack "+title+" completed",string.Empty);
		progressStrings = progRaw.Split('^');
		level = 0;
		foreach (string p in progressStrings)
		{
			// Extra saved flags beyond numLevels are ignored. Any value other than "1" reads as
			// not completed.
			if (level<completed.Length)
				completed[level++]= p=="1";
		}
	}
	
	public int getCurrentWidth()
	{
		// Reads the level from GM, not a parameter. Out of range returns 0.
		int currentLevel = GM.instance.currentLevel;
		if (currentLevel>=0 && currentLevel<numLevels)
			return (int)size[currentLevel].x;
		return 0;
	}
	
	public int getCurrentHeight()
	{
		int currentLevel = GM.instance.currentLevel;
		if (currentLevel>=0 && currentLevel<numLevels)
			return (int)size[currentLevel].y;
		return 0;
	}
	
	public void printLevels()
	{
		foreach (int[] levelData in progress)
		{
			string s = string.Empty;
			foreach (int val in levelData)
				s+= val+" ";
			GM.print ("< "+s+">");
		}
	}
	
	public int getMinLevelSize()
	{
		// Only widths are compared. With no levels, this returns 999 and getMaxLevelSize returns
		// -1.
		int mini = 999;
		for (int l=0;l<numLevels;l++)
			mini = Mathf.Min(mini,(int)size[l].x);
		return mini;
	}
	
	public int getMaxLevelSize()
	{
		int maxi = -1;
		for (int l=0;l<numLevels;l++)
			maxi = Mathf.Max(maxi,(int)size[l].x);
		return maxi;
	}
	public int getAverageLevelSize()
	{
		// For example, min 5 and max 8 give 6.5, which truncates to 6.
		return (int)((getMinLevelSize()+getMaxLevelSize())/2f);
	}
	
	public int packDifficultyFromSize(int size)
	{
		if (size<=4)
			return 1;
		if (size>=5 && size<=6)
			return 2;
		if (size>=7 && size<=9)
			return 3;
		if (size>=10)
			return 4;
		return 0;
	}
}
