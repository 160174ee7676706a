/*
 * Holds inspector-assigned references to the parts of one pack button; other scripts switch its
 * faces and fill its labels, as MenuHandler.unlockPack does when it hides buyButtonGO and shows
 * playButtonGO.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonContents : MonoBehaviour
{

    /// <summary>
    /// The buy, play and soon objects are separate faces of the same button, toggled with SetActive
    /// rather than rebuilt.
    /// </summary>
    public GameObject buyButtonGO;
    public GameObject playButtonGO;
    public GameObject soonButtonGO;
    public Text playNameLabel;
    public Text playDetailsLabel;
    public Text playGridLabel;

    public Text buyNameLabel;
    public Text buyNumLevelsLabel;
    public Text buyGridLabel;
    public Text buyDetailsLabel;
    public Image keyIcon;

    public GameObject completedIcon;
    public GameObject swatchColorGO;

    public GameObject solid_difficultyIcon_easy;
    public GameObject solid_difficultyIcon_medium;
    public GameObject solid_difficultyIcon_hard;
    public GameObject solid_difficultyIcon_insane;

    public GameObject faded_difficultyIcon_easy;
    public GameObject faded_difficultyIcon_medium;
    public GameObject faded_difficultyIcon_hard;
    public GameObject faded_difficultyIcon_insane;
}
