/*
 * Runs the main menu and its reward and pack-unlock popups. Start reopens the current pack's
 * submenu when a level is set, runs a one-time "what's new" grant and then awards completion
 * rewards per pack. updatedVersion chains dialogs through callbacks: its dialog leads to
 * showHints, which leads to firstRun and the help page. startLevel gates a pack by its buy code:
 * free or owned packs open the submenu, "soon" shows a notice, and others offer to spend a key
 * through unlockPack.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuHandler : MonoBehaviour
{

    public Canvas subMenu;
    public Canvas mainMenu;

    SubmenuLayout sml;
    Dialogue dialoguePanel;
    MenuLayout ml;

    private const int HELP_PAGE = 4;
    private const int STORE_PAGE = 3;

    void Awake ()
    {
        // Taken in Awake so it is ready before Start shows any dialog.
        dialoguePanel = Dialogue.Instance ();
    }

    public void Start ()
    {
        sml = GetComponent<SubmenuLayout> ();
        ml = gameObject.GetComponent<MenuLayout> ();

        // currentLevel of -1 means no level is in progress.
        if (GM.instance.currentPack != null && GM.instance.currentLevel != -1) {
            startLevel (GM.instance.currentPack.id);
        }

        if (PlayerPrefs.GetInt ("whats new", 0) == 0) {
            // Set before granting, so the migration runs only once.
            PlayerPrefs.SetInt ("whats new", 1);
            updatedVersion ();
        }

        // Runs after updatedVersion, which marks packs already complete as rewarded, so they are
        // not rewarded twice.
        giveKeysForCompletedLevels ();


    }

    void giveKeysForCompletedLevels ()
    {
        foreach (Pack aPack in GM.instance.packs) {
            // The per-title flag limits each pack's reward to once.
            if (aPack.isPackComplete () && (PlayerPrefs.GetInt ("reward given for pack " + aPack.title, 0) == 0)) {
                Dictionary<string, object> dictPack = new Dictionary<string,object> ();
                dictPack.Add (aPack.title, aPack.averageDifficulty);
                UnityEngine.Analytics.Analytics.CustomEvent ("Pack complete", dictPack);

                // Keys are only given while the balance is below 3; otherwise the reward is 5
                // hints.
                if (Soomla.Store.StoreInventory.GetItemBalance ("Pack Keys") < 3) {
                    Soomla.Store.StoreInventory.GiveItem ("Pack Keys", 1);
                    dialoguePanel.Info ("<b>Well done!</b>\n\nYou've gained a key for solving every level!", true, 430, 280, "OK", null, -1);
                } else {
                    Soomla.Store.StoreInventory.GiveItem ("Hints", 5);
                    dialoguePanel.Info ("<b>Well done!</b>\n\nYou've gained 5 hints for solving every level!", true, 430, 280, "OK", null, -1);
                }

                PlayerPrefs.SetInt ("reward given for pack " + aPack.title, 1);
            }
        }
    }

    void updatedVersion ()
    {
        int unlocked = GM.instance.numPacksUnlocked ();
        int complete = GM.instance.numPacksComplete ();
        int keyBalance = Soomla.Store.StoreInventory.GetItemBalance ("Pack Keys");

        // Example: 4 unlocked packs plus 2 held keys gives 6.
        int totalPacksBought = unlocked + keyBalance;

        // Any purchase grants the no-adverts item and 25 hints, plus 25 more at 10 and again at
        // 15, for at most 75; none grants 10.
        if (totalPacksBought > 0) {
            Soomla.Store.StoreInventory.GiveItem ("com.obvavex.numberknot.noadverts", 1);
            Soomla.Store.StoreInventory.GiveItem ("Hints", 25);
            if (totalPacksBought >= 10) {
                Soomla.Store.StoreInventory.GiveItem ("Hints", 25);
            }
            if (totalPacksBought >= 15) {
                Soomla.Store.StoreInventory.GiveItem ("Hints", 25);
            }
        } else {
            Soomla.Store.StoreInventory.GiveItem ("Hints", 10);
        }

        //Give a key for every pack completed
        int keysToGive = Mathf.Min (3 - keyBalance, complete);
        // Example: balance 1, 5 packs complete gives min(2, 5) = 2; a balance of 3 or more gives
        // none.
        if (keysToGive > 0) {
            Soomla.Store.StoreInventory.GiveItem ("Pack Keys", keysToGive);
        }

        if (totalPacksBought == 0) {
            dialoguePanel.Info ("<b>What's New</b>\n\nThe whole game is now free to play!\n\nSo you'll see adverts from time to time, but you can pay to hide them.", false, 580, 380, "OK", showHints, -1);
        } else {
            dialoguePanel.Info ("<b>What's New</b>\n\nThe whole game is now free to play!\n\nSo the game now contains adverts.\nAs a thank you, because you bought keys, you won't see any adverts.", false, 580, 380, "OK", showHints, -1);
        }

        // Marks every complete pack as rewarded, since this migration's grants replace those
        // rewards.
        foreach (Pack aPack in GM.instance.packs) {
            if (aPack.isPackComplete ()) {
                PlayerPrefs.SetInt ("reward given for pack " + aPack.title, 1);
            }
        }
    }


    void showHints ()
    {
        // Read after the grants, so the count shown includes them.
        int hints = Soomla.Store.StoreInventory.GetItemBalance ("Hints");
        dialoguePanel.Info ("<b>Now with Hints!</b>\n\nStuck on a level? Use a hint to help!\n\nYou'll get " + hints + " to start with.\nWatch an advert to earn more, or buy some from the store.", false, 580, 380, "OK", firstRun, -1);
    }

    void firstRun ()
    {
        // The help page is scrolled to only on the first run.
        if (PlayerPrefs.GetInt ("shown help", 0) == 0) {
            PlayerPrefs.SetInt ("shown help", 1);
            ml.scrollToPage (HELP_PAGE, true);
        }
    }

    public void startLevel (int packNumber)
    {
        string buyCode = GM.instance.packs [packNumber].buyCode;
        // A pack counts as owned when the store balance for its buy code is above zero.
        if (buyCode == "free" || (Soomla.Store.StoreInventory.GetItemBalance (buyCode) > 0)) {
            GM.instance.currentPack = GM.instance.packs [packNumber];

            GM.print ("Open pack " + packNumber + " called " + GM.instance.currentPack.title + " containing " + GM.instance.currentPack.numLevels + " levels.");    
            
            subMenu.gameObject.SetActive (true);
            mainMenu.gameObject.SetActive (false);
            sml.launch ();
        } else if (buyCode == "soon") {
            dialoguePanel.Info ("This pack coming soon!", true, 300, 150, "OK", null, -1);
        } else {
            int packDifficulty = GM.instance.packs [packNumber].averageDifficulty;
            if (Soomla.Store.StoreInventory.CanAfford (buyCode)) {
                // The average difficulty int is shown through the enum's name, e.g. 3 shows
                // "Hard".
                dialoguePanel.Choice ("<b><size=40>" + GM.instance.packs [packNumber].title + "</size></b><size=15>\n\n</size>       " + (DifficultyButtonHandler.DifficultyType)packDifficulty + " difficulty<size=20>\n\n</size>Spend a key to unlock this pack?",
                    () => unlockPack (packNumber), true, 510, 300, "OK", "CANCEL",
                    packDifficulty);
            } else {
                dialoguePanel.Info ("You have no keys!<size=20>\n\n</size>Complete a pack to earn a key and unlock a new pack.", true, 470, 260, "OK", null, -1);
            }
        }
    }


    void unlockPack (int packNumber)
    {
        // Clears the current level before the pack is bought.
        GM.instance.currentLevel = -1;
        // The store spends what this buy code costs, then the button switches from buy to play.
        Soomla.Store.StoreInventory.BuyItem (GM.instance.packs [packNumber].buyCode);
        GM.instance.packs [packNumber].buttonContent.buyButtonGO.SetActive (false);
        GM.instance.packs [packNumber].buttonContent.playButtonGO.SetActive (true);

        DifficultyButtonHandler dbh = GetComponent<DifficultyButtonHandler> ();
        DifficultyButtonContents dbc = GM.instance.packs [packNumber].buttonContent.GetComponentInChildren<DifficultyButtonContents> ();
        // Redraws the pack's difficulty icon at full opacity.
        dbh.setDifficultyColor (dbc, true);
    }

    public void explainKeysPopup ()
    {
        dialoguePanel.Info ("<b><size=36>Keys</size></b><size=20>\n\n</size>Earn keys by completing packs.\nSpend them to unlock new packs in any order.<size=20>\n\n</size>Check the difficulty before unlocking!\n\n",
            true, 640, 400, "OK", null, 0);
    }

    public void explainHintsPopup ()
    {
        dialoguePanel.Info ("<b><size=36>Hints</size></b><size=20>\n\n</size>Hints can help when you are stuck by filling in numbers.<size=20>\n\n</size>Buy them from the Store, or earn them by watching an advert.",
            true, 560, 380, "OK", null, -1);
    }

    public void gainHints ()
    {
        // The advert is shown only if OK is chosen.
        dialoguePanel.Choice ("Watch an advert to gain 3 hints?", () => showAdForHintFromStore (),
            true, 450, 200, "OK", "CANCEL", -1);
    }

    public void showAdForHintFromStore ()
    {
        Adverts.showRewardedAdvert ();
    }
}
