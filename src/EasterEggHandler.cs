/*
 * Places a daily hidden egg on one of the menu pages and grants a hint when it is tapped. Start
 * restores the saved page and hotspot indices from PlayerPrefs, fills pagesGO from the scroll
 * children and checks the "eggs" countdown. When the countdown has elapsed a fresh egg is placed
 * at random; otherwise the saved spot is rebuilt unless it is marked CLAIMED. Placing needs
 * chooseAndCreatePage before chooseHotSpotWithinContainer, because the second reads the hotspot
 * layout the first instantiates. Claiming stores CLAIMED in both indices, so no egg reappears
 * until the countdown next elapses.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class EasterEggHandler : MonoBehaviour {
    public GameObject[] hotSpotLocations;
    public GameObject[] easterEggPrefabs;
    public GameObject timeRemaining;
    public GameObject scrollContents;

    /// <summary>
    /// Holds up to seven pages, filled in child order by initialisePages; a page index from
    /// PlayerPrefs selects an entry here.
    /// </summary>
    private GameObject[] pagesGO;
    private GameObject easterEggButton;
    private GameObject chosenHotSpotPage;
    private GameObject chosenHotSpot;

    /// <summary>
    /// Stored as an int: 1 until the first egg is claimed, then 0. While it is 1, page 0 and
    /// hotspot 0 are forced and the first-time knot image is shown.
    /// </summary>
    private int neverClaimed;

    private bool useTestingTimer;

    /// <summary>
    /// Negative values stored in place of real indices, so they can never clash with a page or
    /// hotspot index.
    /// </summary>
    private enum EggStatus{
        CLAIMED = -2,
        READY_FOR_NEW = -1
    }

    public void Awake(){

        if (hotSpotLocations.Length == 0) {
            GM.error ("hotSpotLocations array is empty");
        }
        if (easterEggPrefabs.Length == 0) {
            GM.error ("easterEggPrefabs array is empty");
        }

        pagesGO = new GameObject[7]; 
        useTestingTimer = false;

    }

    public void Start() {

        // Both indices default to -1 (READY_FOR_NEW), so a first run with an elapsed countdown
        // picks a random spot.
        neverClaimed = PlayerPrefs.GetInt ("egg_neverClaimed", 1);
        int pageIndex = PlayerPrefs.GetInt ("egg_pageIndex", -1);
        int hotSpotIndex = PlayerPrefs.GetInt ("egg_hotSpotIndex", -1);

        GM.print ("pageIndex = " + pageIndex + ", hotSpotIndex = " + hotSpotIndex);
        GM.print ("neverClaimed is " + ((neverClaimed == 1) ? "TRUE" : "FALSE"));

        initialisePages();

        // The testing timer runs for 1 from now; the normal one runs for 24 * 60 + 1, counted from
        // midnight.
        if (useTestingTimer) {
            Countdown.initialise ("eggs", 1, Countdown.StartTime.now);
        } else {
            Countdown.initialise ("eggs", 24 * 60 + 1, Countdown.StartTime.midnight);
        }
        // On expiry the saved indices are discarded, even if unclaimed, and a new random spot is
        // chosen after the countdown restarts.
        if (Countdown.isElapsed ("eggs")) {
            Dictionary<string, object> dict = new Dictionary<string,object>();
            dict.Add("Never claimed", PlayerPrefs.GetInt("egg_neverClaimed", 1));
            Analytics.CustomEvent("Eggs", dict);

            if (useTestingTimer) {
                Countdown.reset ("eggs", Countdown.StartTime.now);
            } else {
                Countdown.reset ("eggs", Countdown.StartTime.midnight);
            }
            GM.print ("timer elapsed, creating new button");
            pageIndex = -1;
            hotSpotIndex = -1;

            createEasterEgg (pageIndex, hotSpotIndex);

        } else if (hotSpotIndex > (int)EggStatus.CLAIMED) {
            GM.print ("timer still going, but has valid hotspot, re-creating it there");
            createEasterEgg (pageIndex, hotSpotIndex);
        }
    }

    public void initialisePages(){
        int pageNum = 0;
        foreach (Transform child in scrollContents.transform) {
            // More than seven children would overrun pagesGO.
            pagesGO[pageNum++] = child.gameObject;
        }
    }

    public int chooseAndCreatePage(int existingPageIndex){

        int chosenHotSpotIndex;

        if (existingPageIndex == (int)EggStatus.READY_FOR_NEW) {
            // The int upper bound is excluded, so this picks among indexes 0 to pagesGO.Length -
            // 2.
            chosenHotSpotIndex = Random.Range (0, pagesGO.Length - 1);
        } else {
            chosenHotSpotIndex = existingPageIndex;
        }

        if (neverClaimed == 1) {
            chosenHotSpotIndex = 0;
        }
        
        // hotSpotLocations is indexed by page, so it needs an entry for every page index that can
        // be chosen.
        chosenHotSpotPage = (GameObject)Instantiate (hotSpotLocations[chosenHotSpotIndex]);
        GameObject hotSpotContainer = new GameObject ("hotSpotPage_container");
        hotSpotContainer.layer = LayerMask.NameToLayer ("UI");

        RectTransform rt = hotSpotContainer.AddComponent<RectTransform> ();
        // Pages 0 to 2 take the layout under their first child; later pages take it directly.
        if(chosenHotSpotIndex < 3){
            hotSpotContainer.transform.SetParent (pagesGO [chosenHotSpotIndex].transform.GetChild(0).transform, false);
        } else {
            hotSpotContainer.transform.SetParent (pagesGO [chosenHotSpotIndex].transform, false);
        }
        // First sibling renders first, so the hotspot layout sits beneath the page's own content.
        hotSpotContainer.transform.SetAsFirstSibling();
        rt.anchorMin = new Vector2 (0.5f, 0.5f);
        rt.anchorMax = new Vector2 (0.5f, 0.5f);
        rt.pivot = new Vector2 (0.5f, 0.5f);
        rt.anchoredPosition = new Vector2 (0, 0);

        chosenHotSpotPage.transform.SetParent (hotSpotContainer.transform, false);
        chosenHotSpotPage.transform.SetAsFirstSibling ();
        zeroOutTransform (chosenHotSpotPage);
        return chosenHotSpotIndex;
    }

    /// <summary>
    /// Returns the world-space offset from firstPack to centrePack, ignoring z.
    /// </summary>
    public Vector2 getPagePositionOffset(Transform centrePack, Transform firstPack) {
        Vector2 midPoint = centrePack.position;
        GM.print ("midPoint = " + midPoint);
        Vector2 firstPoint = firstPack.position;
        GM.print ("firstPoint = " + firstPoint);

        Vector2 posDiff = new Vector2 (midPoint.x - firstPoint.x, midPoint.y - firstPoint.y);

        GM.print ("looking for 230.0, -140.0 at 4:3, actual offset = " + posDiff);

        return posDiff;
    }

    public int chooseHotSpotWithinContainer(int existingIndex){
        
        int chosenHotSpotIndex;
        
        // Candidates are the children of the layout just built, so a saved existingIndex must be
        // below its child count.
        GameObject[] hotSpots = new GameObject[chosenHotSpotPage.transform.childCount];
        int i = 0;
        foreach (Transform child in chosenHotSpotPage.transform) {
            hotSpots[i] = child.gameObject;
            i++;
        }

        if (existingIndex == (int)EggStatus.READY_FOR_NEW) {
            // The int upper bound is excluded, so any hotspot can be picked.
            chosenHotSpotIndex = Random.Range (0, hotSpots.Length);
        } else {
            chosenHotSpotIndex = existingIndex;
        }
        
        if (neverClaimed == 1) {
            chosenHotSpotIndex = 0;
        }
        
        chosenHotSpot = hotSpots [chosenHotSpotIndex];
        return chosenHotSpotIndex;
    }

    public void createEasterEgg(int pageIndex, int hotSpotIndex){

        // A claimed egg is not rebuilt; either index being CLAIMED is enough.
        if (hotSpotIndex == (int)EggStatus.CLAIMED || pageIndex == (int)EggStatus.CLAIMED) {
            return;
        }

        int chosenHotSpotIndex = chooseAndCreatePage (pageIndex);
        int chosenHotSpotPoint = chooseHotSpotWithinContainer (hotSpotIndex);

        // The indices stored are those actually used, including the zeros forced while
        // neverClaimed is 1.
        PlayerPrefs.SetInt("egg_pageIndex", chosenHotSpotIndex);
        PlayerPrefs.SetInt("egg_hotSpotIndex", chosenHotSpotPoint);
        // The prefab is re-rolled each time, so a restored egg can look different from before.
        int chosenEasterEggPrefab = Random.Range(0, easterEggPrefabs.Length);

        GM.print("Chosen page index = " + chosenHotSpotIndex + 
                    ", Chosen hotspot index = " + chosenHotSpotPoint +
                    ", Prefab = " + chosenEasterEggPrefab);

        easterEggButton = (GameObject)Instantiate(easterEggPrefabs[chosenEasterEggPrefab]);
        easterEggButton.transform.SetParent(chosenHotSpot.transform, false);
        // Last sibling renders last, above the other hotspot children.
        easterEggButton.transform.SetAsLastSibling();

        zeroOutTransform (easterEggButton);

        EasterEggButtonContents eebc = easterEggButton.GetComponent<EasterEggButtonContents>();
        // Exactly one of the two knot images is active.
        eebc.firstTimeKnotImage.SetActive(neverClaimed == 1);
        eebc.knotImage.SetActive(!(neverClaimed == 1));

        eebc.button.onClick.AddListener(() => claimEasterEggHint(easterEggButton));

    }

    /// <summary>
    /// Centres anchors and pivot and clears the position, leaving size untouched; obj must have a
    /// RectTransform.
    /// </summary>
    public void zeroOutTransform(GameObject obj){
        RectTransform rt = obj.GetComponent<RectTransform> ();
        rt.anchorMin = new Vector2 (0.5f, 0.5f);
        rt.anchorMax = new Vector2 (0.5f, 0.5f);
        rt.pivot = new Vector2 (0.5f, 0.5f);
        rt.anchoredPosition = new Vector2 (0, 0);
    }

    public void claimEasterEggHint(GameObject button){
        // show a dialog stating results / thanks
        Dialogue instantiatedDialogue = Dialogue.Instance();

        instantiatedDialogue.Info("<b>Congratulations!</b><size=20>\n\n</size>You've found a free hint.\n\nCheck back tomorrow, maybe in a different place..", true, 430, 320, "OK", null, -1);
        Soomla.Store.StoreInventory.GiveItem("Hints", 1);

        // Storing CLAIMED in both indices stops Start rebuilding the egg until the countdown
        // elapses and resets.
        PlayerPrefs.SetInt("egg_neverClaimed", 0);
        PlayerPrefs.SetInt("egg_pageIndex", (int)EggStatus.CLAIMED);
        PlayerPrefs.SetInt("egg_hotSpotIndex", (int)EggStatus.CLAIMED);
        Dictionary<string, object> dict = new Dictionary<string,object>();
        dict.Add("Claimed", 1);
        Analytics.CustomEvent("Eggs", dict);

        // Running total of claims, incremented on every claim.
        int claims = PlayerPrefs.GetInt("Award Eggs", 0) + 1;
        PlayerPrefs.SetInt("Award Eggs", claims);


        Destroy(button);
    }

}
