/*
 * Egg prefab references; the handler picks which knot image shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class EasterEggButtonContents : MonoBehaviour {
    public Button button;
    public GameObject knotImage;
    public GameObject firstTimeKnotImage;
    public Image sparkleImage;
}
