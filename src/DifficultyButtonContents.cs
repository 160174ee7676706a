/*
 * Holds references for one difficulty button; DifficultyButtonHandler picks the sprite, colour and
 * label matching difficultyLevel from these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyButtonContents : MonoBehaviour {
    public Button button;
    public Text difficultyTxt;
    /// <summary>
    /// Set from an int cast, so a value outside 1 to 4 leaves the "????" label and white bubble.
    /// </summary>
    public DifficultyButtonHandler.DifficultyType difficultyLevel;
    public GameObject difficultyIcon;
    public GameObject speechBubble;
    public Sprite difficultySprite_easy;
    public Sprite difficultySprite_medium;
    public Sprite difficultySprite_hard;
    public Sprite difficultySprite_severe;
    public Color difficultyColor_easy;
    public Color difficultyColor_medium;
    public Color difficultyColor_hard;
    public Color difficultyColor_severe;
}
