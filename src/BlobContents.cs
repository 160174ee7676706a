using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References inside one page dot of the paged scrollbar.
/// </summary>
public class BlobContents : MonoBehaviour
{
	public Image blobOffImage;
	public Image blobOnImage;
	public GameObject blobOn;
}
