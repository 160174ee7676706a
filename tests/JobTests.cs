/*
 * Drives the game end to end through the Play helpers, one test per job a player does. Every test
 * first clears the shared PlayerPrefs and static game state, either with start or with
 * PlayerPrefs.DeleteAll followed by restart. Values are written to PlayerPrefs before a restart so
 * that startup reads them. The test then issues click, drag and escape commands through run and
 * checks on-screen text, button colours, store balances, the open dialogue and logged output.
 * Tiles are numbered down each column, so in the 3-wide first level tile 2 sits to the right of
 * tile 0.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test for each job the game sets out to do, from its start to its result.</summary>
public class JobTests
{
	[Fact]
	public void startUpShowsThePacksWithTheirSavedProgressAndTheCounters()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("whats new", 1);
		PlayerPrefs.SetString("pack First Steps completed", "1^0");
		// Startup must accept a saved entry that is longer than the level and still open the pack.
		PlayerPrefs.SetString("pack First Steps", ",,2,,,,4^");	// one entry more than the level's six tiles
		PlayerPrefs.SetInt("store balance Hints", 7);
		restart();
		Assert.Equal(new[] { "First Steps", "1 / 2", "3x3" }, new[] { text("Name", "Play"), text("Solved", "Play"), text("Grid", "Play") });
		// The pack is only half solved, so its Completed badge is absent.
		Assert.Null(find("Completed", "Pack 0"));
		Assert.Equal("Lariat Loop", text("Name", "Buy"));
		Assert.Equal("1", text("Price", "Pack 1"));
		Assert.Equal(0.5f, find("Icon", "Pack 1").GetComponent<Image>().color.a);
		Assert.Equal("COMING SOON", text("Soon", "Pack 2"));
		Assert.Equal(1f, find("Icon", "Pack 0").GetComponent<Image>().color.a);
		// Keys read 0 because no key balance was saved; hints read the 7 saved under "store
		// balance Hints".
		Assert.Equal(new[] { "0", "7" }, new[] { text("Keys Total"), text("Hints Total") });
	}

	[Fact]
	public void aPackListsItsLevelsAndALevelOpens()
	{
		start();
		// Set after start, so the restart that follows loads this progress as saved data.
		PlayerPrefs.SetString("pack First Steps", ",,2,,,^");
		restart();
		run("click Pack 0");
		Assert.Equal("First Steps", text("Title"));
		Assert.Equal(theme(GM.themeColours.ButtonSelected), colour("Level 1"));
		Assert.Equal(theme(GM.themeColours.ButtonBackground), colour("Level 2"));
		run("click Back");
		Assert.NotNull(find("Main Menu"));
		Assert.Null(find("Sub Menu"));
		run("click Pack 0", "click Level 1");
		// Level buttons count from 1 while currentLevel counts from 0.
		Assert.Equal(0, GM.instance.currentLevel);
		Assert.Equal("2", text("Tile 2"));
		Assert.Equal("6", text("Max Value"));
		System.Action levels = Engine.scenes["levels"];
		// Wraps the levels scene builder so that each rebuild swaps the layout's buttonOffPrefab
		// for an empty object; level 2 must still open and fill tile 6 with its given 7.
		Engine.scenes["levels"] = () => { levels(); Object.FindObjectOfType<LevelLayout>().buttonOffPrefab = new GameObject("Plain Blank"); };
		run("click Back", "click Level 2");
		Assert.Equal("7", text("Tile 6"));
	}

	[Fact]
	public void aKeyUnlocksAPackAndOtherPacksSayWhy()
	{
		start();
		run("click Pack 1");
		// With no keys, a locked pack explains itself instead of offering to unlock.
		Assert.StartsWith("You have no keys!", dialogue);
		run("click OK", "click Pack 2");
		Assert.Equal("This pack coming soon!", dialogue);
		run("click OK");
		Soomla.Store.StoreInventory.GiveItem("Pack Keys", 1);
		run("click Pack 1");
		Assert.Contains("Spend a key to unlock this pack?", dialogue);
		run("click OK");
		// The key is spent and the pack's own item balance becomes 1, which the menu then reads to
		// show Play instead of Buy.
		Assert.Equal(0, balance("Pack Keys"));
		Assert.Equal(1, balance("pack001"));
		Assert.NotNull(find("Play", "Pack 1"));
		Assert.Null(find("Buy", "Pack 1"));
		Assert.Equal(1f, find("Icon", "Pack 1").GetComponent<Image>().color.a);
		run("click Pack 1");
		Assert.Equal("Lariat Loop", text("Title"));
	}

	[Fact]
	public void aNumberTypedBesideTheNextOneIsLinkedAndKept()
	{
		start();
		run("click Pack 0", "click Level 1");
		type(2, "2");
		// Tile 0 holds the given 1 and tile 2 is to its right, so typing 2 there draws a link out
		// of tile 0 and into tile 2.
		Assert.Equal(theme(GM.themeColours.ButtonSelected), colour("Tile 2"));
		Assert.Equal(270f, find("Link Out", "Tile 0").transform.eulerAngles.z);
		Assert.Equal(90f, find("Link In", "Tile 2").transform.eulerAngles.z);
		run("click Background");
		Assert.Equal(theme(GM.themeColours.ButtonBackground), colour("Tile 2"));
		// The typed number is saved and comes back after the restart.
		restart();
		run("click Pack 0", "click Level 1");
		Assert.Equal("2", text("Tile 2"));
		run("click Reset");
		// Reset only asks for confirmation; the tiles clear once OK is clicked.
		Assert.Equal("2", text("Tile 2"));
		run("click OK");
		Assert.Equal("", text("Tile 2"));
		Assert.Null(find("Link Out", "Tile 0"));
	}

	[Fact]
	public void aSolvedLevelShowsNextWhichShowsAnAdvertAndTheLastLevelShowsItsEnding()
	{
		start();
		run("click Pack 0", "click Level 1");
		// The path runs 1 at tile 0, then 2, 3, 4 and 5 at tiles 2, 4, 5 and 3, ending at the
		// given 6 at tile 1.
		run(solveFirstLevel);
		Assert.Null(find("Target"));
		Assert.Null(find("Hint"));
		Assert.NotNull(find("Next"));
		Assert.True(GM.instance.currentPack.isLevelCompleted(0));
		// Moving on to the next level shows a video advert when no-adverts has not been bought.
		Assert.Contains("Advert shown: video", log("click Next"));
		Assert.Equal("8", text("Max Value"));
		// Level 2 runs 1 at tile 0 through 8 at tile 3, with the given 7 at tile 6 and tile 4
		// blank, so 8 is the largest value.
		type(1, "2"); type(2, "3"); type(5, "4"); type(8, "5"); type(7, "6"); type(3, "8");
		Assert.NotNull(find("Last Level"));
		Assert.Null(find("Next"));
		// Owning the no-adverts item stops the advert on leaving the pack's last level.
		Soomla.Store.StoreInventory.GiveItem(StoreAssets.PURCHASE_NO_ADVERTS_ID, 1);
		Assert.DoesNotContain("Advert shown", log("click Last Level"));
		Assert.Equal(theme(GM.themeColours.GameSecondary), colour("Level 2"));
	}

	[Fact]
	public void aHintIsExplainedFirstThenFillsAndLocksASquare()
	{
		start();
		Soomla.Store.StoreInventory.GiveItem("Hints", 2);
		run("click Pack 0", "click Level 1", "click Hint");
		// The first Hint click only explains hints and spends nothing.
		Assert.StartsWith("<b>Hints Explained!</b>", dialogue);
		Assert.Equal(2, balance("Hints"));
		run("click OK");
		// A wrong 5 is typed so that the hint has to overwrite it with the correct 2.
		type(2, "5");
		run("click Hint");
		Assert.Equal("2", text("Tile 2"));
		Assert.False(find("Tile 2").GetComponent<Button>().enabled);
		Assert.Equal(theme(GM.themeColours.ButtonLocked), colour("Tile 2"));
		Assert.Equal("1", text("Hints Total"));
		run("click Hint");
		Assert.Equal(0, balance("Hints"));
		// Tiles 3 to 5 were all empty, so one filled tile shows that the second hint placed a
		// number.
		Assert.Equal(2, new[] { 3, 4, 5 }.Count(t => text("Tile " + t) == ""));
		run("click Hint");
		// With no hints left, a further click changes no tile.
		Assert.Equal(2, new[] { 3, 4, 5 }.Count(t => text("Tile " + t) == ""));
	}

	[Fact]
	public void anAdvertWatchedToTheEndGivesThreeHints()
	{
		start();
		run("click Gain Hints");
		Assert.Equal("Watch an advert to gain 3 hints?", dialogue);
		Assert.Contains("Advert shown: rewardedVideo", log("click OK"));
		Assert.Equal("3", text("Hints Total"));
		// The in-level advert button adds another 3 on top of the 3 gained from the menu.
		run("click Pack 0", "click Level 1", "click Hint Advert");
		Assert.Equal("6", text("Hints Total"));
	}

	[Fact]
	public void theBackKeyLeavesTheLevelForItsPacksList()
	{
		start();
		run("click Pack 0", "click Level 2");
		// Escape from a level shows a video advert and returns to the pack's level list.
		Assert.Contains("Advert shown: video", log("escape"));
		Assert.Null(find("Tile 0"));
		Assert.Equal("First Steps", text("Title"));
		Assert.NotNull(find("Level 2"));
	}

	[Fact]
	public void theFirstRunShowsWhatsNewThenHintsThenHelpOnce()
	{
		start(firstRun: true);
		Assert.StartsWith("<b>What's New</b>", dialogue);
		// Clicking the shade behind the dialogue does not dismiss it.
		run("click Shade");
		Assert.StartsWith("<b>What's New</b>", dialogue);
		run("click OK");
		Assert.Contains("You'll get 10 to start with.", dialogue);
		run("click OK");
		Assert.Equal("HELP", text("Banner"));
		Assert.Equal(-3200f, menuPosition, 1f);
		restart();
		// Both first-run popups are remembered, so none opens again, and the 10 starting hints
		// persist.
		Assert.Null(dialogue);
		Assert.Equal(10, balance("Hints"));
	}

	[Fact]
	public void aCompletedPackGivesAKeyOrFiveHintsOnce()
	{
		start();
		PlayerPrefs.SetString("pack First Steps completed", "1^1");
		PlayerPrefs.SetString("pack Lariat Loop completed", "1");
		PlayerPrefs.SetInt("store balance Pack Keys", 2);
		restart();
		// The two completed packs raise the keys from the saved 2 to 3 and give 5 hints.
		Assert.Equal(3, balance("Pack Keys"));
		Assert.Equal(5, balance("Hints"));
		Assert.Contains("You've gained 5 hints", dialogue);
		restart();
		// The rewards are recorded as given, so a second restart grants nothing more.
		Assert.Null(dialogue);
		Assert.Equal(3, balance("Pack Keys"));
	}

	[Fact]
	public void theDailyEggGivesAHintOnceADay()
	{
		start();
		Assert.NotNull(find("Egg(Clone)", "Page 0"));
		run("click Egg(Clone)");
		Assert.Equal(1, balance("Hints"));
		Assert.Contains("You've found a free hint.", dialogue);
		Assert.Null(find("Egg(Clone)"));
		restart();
		Assert.Null(find("Egg(Clone)"));
		// Backdating the egg countdown to yesterday lets the egg appear again.
		PlayerPrefs.SetString("countdown eggs", System.DateTime.Today.AddDays(-1).Ticks.ToString());
		restart();
		Assert.NotNull(find("Egg(Clone)"));
	}

	[Fact]
	public void theStoreShowsPricesAndBalancesReachTheCounters()
	{
		start();
		Assert.Equal("$0.79", text("No Adverts Price"));
		Assert.Equal("$0.79", text("Hints Pack Price"));
		Soomla.Store.StoreInventory.GiveItem("Pack Keys", 2);
		Assert.Equal("2", text("Keys Total"));
		// After a few frames the keys counter is scaled up, animating the change.
		Host.frames(6);
		Assert.True(find("Keys Total").transform.localScale.x > 1);
		run("click Pack 0", "click Level 1");
		// Balance changes also reach the counter shown inside a level.
		Soomla.Store.StoreInventory.GiveItem("Hints", 4);
		Assert.Equal("4", text("Hints Total"));
	}

	[Fact]
	public void theMenuPagesFollowADragAndItsButtonsExplain()
	{
		start();
		run("drag -300");
		// A drag of -300 is enough to move to page 1 at -800.
		Assert.Equal(-800f, menuPosition, 1f);
		Assert.NotNull(find("On", "Blob 1"));
		Assert.Null(find("On", "Blob 0"));
		Assert.Equal("ADVANCED  PACKS", text("Banner"));
		run("click Keys");
		Assert.StartsWith("<b><size=36>Keys</size></b>", dialogue);
		run("click OK", "click Hints");
		Assert.StartsWith("<b><size=36>Hints</size></b>", dialogue);
		run("click OK", "click difficultyButton_level_1");
		Assert.Equal("EASY", text("Bubble"));
	}

	[Fact]
	public void theKeypadCheatCodeRunsACheat()
	{
		start();
		run("click Pack 0", "click Level 1");
		// The final digit after the keypad sequence picks the cheat: 3 grants 500 hints and 1
		// completes the level.
		run("click 1", "click 3", "click 9", "click 7", "click Bin", "click 2", "click 6", "click 8", "click 4", "click Links", "click 3");
		Assert.Equal(500, balance("Hints"));
		run("click 1", "click 3", "click 9", "click 7", "click Bin", "click 2", "click 6", "click 8", "click 4", "click Links", "click 1");
		Assert.True(GM.instance.currentPack.isLevelCompleted(0));
	}
}
