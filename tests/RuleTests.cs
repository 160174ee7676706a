/*
 * Checks the rules that the gameplay tests rely on. These cover pack parsing, saved progress, tile
 * types, linking and number entry, link styles, the Countdown timer, menu paging and the key
 * prices of store items. Most tests call start, so a fresh install with the first-run popups
 * already marked seen. Others call Pack, Countdown or Store directly rather than through clicks.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void aPackWithoutAPackTagOrWithAWordInItsGridIsRejected()
	{
		start();
		Pack pack = GM.instance.packs[0];
		// Data without a pack element is rejected, and so is a grid holding a non-numeric entry
		// such as "x".
		Assert.False(pack.loadData(new TextAsset { name = "none", text = "<levels/>" }));
		Assert.False(pack.loadData(new TextAsset { name = "word", text =
			"<pack colour=\"0\" title=\"t\" description=\"d\" buyCode=\"free\" difficulty=\"1\"><level width=\"1\" height=\"2\"><grid>1,x</grid><values>0,1</values></level></pack>" }));
	}

	[Fact]
	public void savedProgressIsReadBackWithEmptyEntriesTakingTheMasterValue()
	{
		start();
		Pack pack = GM.instance.packs[0];
		pack.setProgressValues(0, "5,,2,,,");
		// Tile 0 keeps the 5 that was set, tile 1 takes the master's 6 from its empty entry, and
		// empty editable tiles read 0.
		Assert.Equal(new[] { 5, 6, 2, 0, 0, 0 }, pack.getProgressValues(0));
		// The locked tile 0 is written empty, so its 5 is dropped from the saved string.
		Assert.Equal(",,2,,,", pack.getProgressString(0));
		pack.saveProgress();
		pack.clearProgress();
		pack.loadProgress();
		// After saving and reloading, tile 0 takes its master value 1 again.
		Assert.Equal(new[] { 1, 6, 2, 0, 0, 0 }, pack.getProgressValues(0));
	}

	[Fact]
	public void tilesAreLockedBlankEditableOrEditedAndBlanksDoNotCount()
	{
		start();
		Pack pack = GM.instance.packs[0];
		pack.setProgressValues(1, ",4,,,,,,,");
		Assert.Equal(Pack.TileType.LOCKED, pack.getTileType(1, 0));
		Assert.Equal(Pack.TileType.EDITED, pack.getTileType(1, 1));
		Assert.Equal(Pack.TileType.EDITABLE, pack.getTileType(1, 2));
		Assert.Equal(Pack.TileType.BLANK, pack.getTileType(1, 4));
		// Level 1 has nine tiles with one blank, so its largest value is 8, while level 0 has six
		// tiles and reaches 6.
		Assert.Equal(8, pack.getMaxValue(1));
		Assert.Equal(6, pack.getMaxValue(0));
	}

	[Fact]
	public void theBottomOfOneColumnIsNotLinkedToTheTopOfTheNext()
	{
		start();
		// In the 3-high level 2, tiles 2 and 3 are consecutive but lie at the bottom of one column
		// and the top of the next.
		run("click Pack 0", "click Level 2");
		type(2, "4");
		type(3, "5");
		Assert.Null(find("Link Out", "Tile 2"));
		Assert.Null(find("Link In", "Tile 3"));
		// Tile 5 is beside tile 2, so 3 there links into tile 2's 4.
		type(5, "3");
		Assert.NotNull(find("Link In", "Tile 2"));
	}

	[Fact]
	public void aRepeatedNumberIsDrawnWrongInBothPlacesAndNotLinked()
	{
		start();
		run("click Pack 0", "click Level 1");
		type(2, "2");
		type(4, "2");
		// Selecting another tile ends the edit, so the duplicate 2s are coloured wrong.
		run("click Tile 3");
		Assert.Equal(theme(GM.themeColours.ButtonWrong), colour("Tile 2"));
		Assert.Equal(theme(GM.themeColours.ButtonWrong), colour("Tile 4"));
		Assert.Null(find("Link Out", "Tile 0"));
		type(4, "3");
		run("click Tile 3");
		Assert.Equal(theme(GM.themeColours.ButtonBackground), colour("Tile 2"));
		Assert.NotNull(find("Link In", "Tile 4"));
	}

	[Fact]
	public void aDigitPastTheMaximumStartsANewNumberAndANumberPastTheGridIsWrong()
	{
		start();
		run("click Pack 0", "click Level 1");
		// The maximum is 6, so 23 is too large and the 3 starts a new number.
		type(2, "23");
		Assert.Equal("3", text("Tile 2"));
		// A 9 is kept in the tile but is drawn wrong, since it exceeds the largest value 6.
		type(5, "9");
		run("click Tile 3");
		Assert.Equal(theme(GM.themeColours.ButtonWrong), colour("Tile 5"));
		type(5, "4");
		Assert.Equal("4", text("Tile 5"));
	}

	[Fact]
	public void theLinkStyleCyclesThroughThreeStatesAndIsKept()
	{
		start();
		run("click Pack 0", "click Level 1");
		type(2, "2");
		Vector3 endDot = find("Dot", "Tile 0").transform.localScale;
		// Each click moves to the next link style: line only, then none, then links and dots. A
		// line without dots shrinks the end dots.
		run("click Links");
		Assert.Equal("links line", find("Links").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.True(find("Dot", "Tile 0").transform.localScale.x < endDot.x);
		run("click Links");
		Assert.Null(find("Link Out", "Tile 0"));
		// The chosen link style persists across a restart.
		restart();
		run("click Pack 0", "click Level 1");
		Assert.Equal("links none", find("Links").GetComponent<UnityEngine.UI.Image>().sprite.name);
		run("click Links");
		Assert.Equal("links and dots", find("Links").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.NotNull(find("Link Out", "Tile 0"));
	}

	[Fact]
	public void aCountdownFromMidnightIsNotElapsedWithinTheDayAndIsKept()
	{
		PlayerPrefs.DeleteAll();
		Countdown.initialise("test", 24 * 60 + 1, Countdown.StartTime.midnight);
		Assert.False(Countdown.isElapsed("test"));
		// Initialising the same name again leaves the countdown not yet elapsed.
		Countdown.initialise("test", 0, Countdown.StartTime.now);
		Assert.False(Countdown.isElapsed("test"));
		// Writing yesterday's midnight ticks directly makes the countdown elapsed.
		PlayerPrefs.SetString("countdown test", DateTime.Today.AddDays(-1).Ticks.ToString());
		Assert.True(Countdown.isElapsed("test"));
	}

	[Fact]
	public void aShortDragSnapsBackAndNoDragGoesPastTheLastPage()
	{
		start();
		// A 30-unit drag is too short to change page, so the menu snaps back to 0.
		run("drag -30");
		Assert.Equal(0f, menuPosition, 1f);
		UnityEngine.Object.FindObjectOfType<MenuLayout>().scrollToPage(5, true);
		run("drag -800");
		// Dragging from the last page stays at -4800.
		Assert.Equal(-4800f, menuPosition, 1f);
		Assert.Equal("HELP", text("Banner"));
		// With the scrollbar removed, scrollToPage must still position the content.
		UnityEngine.Object.FindObjectOfType<UnityEngine.UI.PagedScroll>().horizontalScrollbar = null;
		UnityEngine.Object.FindObjectOfType<MenuLayout>().scrollToPage(1, true);
		Assert.Equal(-800f, menuPosition, 1f);
	}

	[Fact]
	public void theKeyPriceOfAnItemIsZeroWhenFreeAndMinusOneWithoutOne()
	{
		start();
		Assert.Equal(0, Store.GetAmountForItem("free"));
		Assert.Equal(1, Store.GetAmountForItem("pack001"));
		Assert.Equal(50, Store.GetAmountForItem("soon"));
		// Items that cannot be bought with keys, and unknown items, report -1.
		Assert.Equal(-1, Store.GetAmountForItem(StoreAssets.PURCHASE_NO_ADVERTS_ID));
		Assert.Equal(-1, Store.GetAmountForItem("no such item"));
	}
}
