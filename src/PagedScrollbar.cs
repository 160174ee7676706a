/*
 * Shows a row of page indicator blobs with one lit to mark the current page and, unless it serves
 * packs, a category banner naming that page. PagedScroll sets numberOfSteps when its page count
 * changes, which rebuilds the blobs and fixes stepSize, and then keeps setting value to its
 * normalized horizontal position. The value setter turns that position into a blob index, lights
 * that blob and switches off the one held in previousChildNum, the state both setters share.
 */
using UnityEngine.UI;
using UnityEngine;
using Soomla.Store;

public class PagedScrollbar : MonoBehaviour
{
	private int previousChildNum;
	public GameObject blobPrefab;
	public bool isPackBlob;
	public GameObject bannerCategoryGrp;
	public GameObject bannerCategoryTxt;
	private GameObject blobOn;
	private int m_Steps;
	private float m_Value;
	private float stepSize = 1f;
	private float m_Size = 1f;
	public int numberOfSteps
	{
		get
		{
			return m_Steps;
		}
		set
		{
			m_Steps = value;
			// Spacing of the blobs across value's 0 to 1 range: with 5 steps it is 0.25, so 0
			// picks the first blob and 1 the last.
			stepSize = 1f/ (m_Steps-1);

			//remove all the odl blobs
			foreach (Transform child in transform) {
				// Destroy is deferred to the end of the frame, so old children are detached below
				// to keep them out of childCount and GetChild until then.
				Destroy(child.gameObject);
			}
			transform.DetachChildren();

			//create and initialise blobs
			Color col= isPackBlob?GM.instance.getTheme(GM.themeColours.ButtonBackground,true):GM.instance.getTheme(GM.themeColours.GameSecondary);
			if (blobPrefab)
			{
				for (int num=0;num<value;num++)
				{
					GameObject b = Instantiate(blobPrefab);
					b.name="Blob "+num;
					b.transform.SetParent(transform);
					b.transform.localScale = Vector3.one;
					BlobContents bc = b.GetComponent<BlobContents>();
					bc.blobOffImage.color=col;
					bc.blobOnImage.color=col;
					// The first blob starts lit and previousChildNum points at it, so the next
					// value change can switch it off.
					if (num==0)
					{
						bc.blobOn.SetActive(true);
						previousChildNum = 0;
					}
				}
			}
		}
	}

	public float size
	{
		get
		{
			return m_Size;
		}
		set
		{
			m_Size = value;
		}
	}

	public float value
	{
		get
		{
			return m_Value;
		}

		set
		{
			// Nearest blob for the value: with stepSize 0.25, a value of 0.6 gives 2.4, which
			// rounds to index 2.
			int childNum = Mathf.RoundToInt(value/stepSize);
			// While the canvas is rebuilding layout the blobs are left as they are, though the
			// banner and stored value below still update.
			if(childNum>=0 && childNum<transform.childCount && !CanvasUpdateRegistry.IsRebuildingLayout())
			{
				Transform childTran = transform.GetChild(childNum);
				BlobContents bc = childTran.GetComponent<BlobContents>();
				bc.blobOn.SetActive(true);
				if (childNum!=previousChildNum)
				{
					Transform prevChildTran = transform.GetChild(previousChildNum);
					BlobContents bc2 = prevChildTran.GetComponent<BlobContents>();
					bc2.blobOn.SetActive(false);
				}
				previousChildNum = childNum;
			}

			if(!isPackBlob)
			{
				updateBanner(childNum);
			}
				m_Value = value;
		}
	}

	public void updateBanner(int pageNum)
	{
		Text bannerCategoryTxtTxt = bannerCategoryTxt.GetComponent<Text>();
		RectTransform bannerGrpRectTran = bannerCategoryGrp.GetComponent<RectTransform>();

		// Any page index outside 0 to 3, including a negative one, shows the help label; the store
		// and help labels get a half-width banner.
		switch(pageNum) 
		{
		case 0: bannerCategoryTxtTxt.text = "STARTER  PACKS";
				bannerGrpRectTran.sizeDelta= new Vector2(360f,50f);
			break;
		case 1: bannerCategoryTxtTxt.text = "ADVANCED  PACKS";
			bannerGrpRectTran.sizeDelta= new Vector2(360f,50f);
			break;
		case 2: bannerCategoryTxtTxt.text = "SINGLE  SOLUTION";
			bannerGrpRectTran.sizeDelta= new Vector2(360f,50f);
			break;
		case 3: bannerCategoryTxtTxt.text = "STORE";
			bannerGrpRectTran.sizeDelta= new Vector2(180f,50f);
			break;
		default: bannerCategoryTxtTxt.text = "HELP";
			bannerGrpRectTran.sizeDelta= new Vector2(180f,50f);
			break;
		}
	}
	
}
