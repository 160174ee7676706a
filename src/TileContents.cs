/*
 * Tile references; LevelLayout sets its ids and passes it to LevelHandler on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileContents : MonoBehaviour
{

    public Button thisTile;
    public Image linkIn;
    public Image linkOut;
    public Image dot;
    public Text textLabel;
    public int levelId;
    public int tileId;
}
