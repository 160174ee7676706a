using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Difficulty button handler.
/// This component will initialise and handle action for the difficulty button.
/// </summary>
public class DifficultyButtonHandler : MonoBehaviour {
    public GameObject buttonPrefab;

    /// <summary>
    /// Values start at 1 so an int pack difficulty casts straight to this type.
    /// </summary>
    public enum DifficultyType {
        Easy = 1,
        Medium = 2,
        Hard = 3,
        Severe = 4
    }
    
    /// <summary>
    /// This will create a difficulty button, positioned to the top right of the screen
    /// and adds a listener for this component to handle actions associated with this button.
    /// </summary>
    public void createDifficultyButton(int difficultyLevel, bool drawSolid, Transform parentObj) {
        GameObject difficultyButton = Instantiate(buttonPrefab);
        difficultyButton.name = "difficultyButton_level_" + difficultyLevel;

        DifficultyButtonContents dbc = difficultyButton.GetComponent<DifficultyButtonContents>();
        // Any int outside 1 to 4 still casts, and is shown as "????" with a white bubble.
        dbc.difficultyLevel = (DifficultyType)difficultyLevel;

        // False keeps the local layout so the anchors set below apply inside the parent.
        difficultyButton.transform.SetParent(parentObj, false);

        RectTransform btnTransform = difficultyButton.GetComponent<RectTransform>();
        // Top-right anchor and pivot with a zero offset pin the badge to the parent's top-right
        // corner.
        btnTransform.anchorMin = new Vector2(1, 1);
        btnTransform.anchorMax = new Vector2(1, 1);
        btnTransform.pivot = new Vector2(1, 1);
        btnTransform.anchoredPosition = new Vector2(0, 0);
        btnTransform.localScale = new Vector2(1, 1);

        dbc.button.onClick.AddListener(() => showSpeechBubble(dbc));
        setDifficultyColor(dbc, drawSolid);
    }

    /// <summary>
    /// This will set the difficulty button the correct color and sprite based on the difficultyLevel.
    /// </summary>
    public void setDifficultyColor(DifficultyButtonContents dbc, bool drawSolid)
    {
        Image iconSprite = dbc.difficultyIcon.GetComponent<Image>();
        // Half alpha draws the icon faded, which is used for packs not yet unlocked.
        iconSprite.color = new Color(1f, 1f, 1f, drawSolid ? 1.0f : 0.5f);
        
        Image speechColor = dbc.speechBubble.GetComponent<Image>();
        Color customColor = Color.white;
        // Default label and white color stay only when no difficulty matches.
        dbc.difficultyTxt.text = "????";
        
        if(dbc.difficultyLevel == DifficultyType.Easy)
        {
            iconSprite.sprite = dbc.difficultySprite_easy;
            customColor = dbc.difficultyColor_easy;
            dbc.difficultyTxt.text = "EASY";
        }
        if(dbc.difficultyLevel == DifficultyType.Medium)
        {
            iconSprite.sprite = dbc.difficultySprite_medium;
            customColor = dbc.difficultyColor_medium;
            dbc.difficultyTxt.text = "MEDIUM";
        }
        if(dbc.difficultyLevel == DifficultyType.Hard)
        {
            iconSprite.sprite = dbc.difficultySprite_hard;
            customColor = dbc.difficultyColor_hard;
            dbc.difficultyTxt.text = "HARD";
        }
        if(dbc.difficultyLevel == DifficultyType.Severe)
        {
            iconSprite.sprite = dbc.difficultySprite_severe;
            customColor = dbc.difficultyColor_severe;
            dbc.difficultyTxt.text = "SEVERE";
        }
        // The bubble takes the difficulty color and the same solid or faded alpha as the icon.
        speechColor.color = new Color(customColor.r, customColor.g, customColor.b, drawSolid ? 1.0f : 0.5f);
    }

    /// <summary>
    /// This will show the speech bubble with the difficulty text.
    /// </summary>
    public void showSpeechBubble(DifficultyButtonContents dbc)
    {
        // Activated before triggering so the animator is running when it gets the trigger.
        dbc.speechBubble.SetActive(true);
        Animator speechAnimator = dbc.speechBubble.GetComponent<Animator>();
        // Prefabs without an Animator just show the bubble.
        if (speechAnimator)
        {
            speechAnimator.SetTrigger("showBubble");
        }
    }

}
