using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Lays out the main menu: a button for each pack on the pack pages, the number of pages of the
/// paged scroll, and the key and hint counters.
/// </summary>
public class MenuLayout : MonoBehaviour
{
	public GameObject[] packPages;			//the pack button containers of the pack pages
	public int packsPerPage = 4;
	public GameObject packButtonPrefab;
	public PagedScroll pagedScroll;
	public Text keysTotal;
	public Text hintsTotal;

	void Awake()
	{
		MenuHandler handler = GetComponent<MenuHandler>();
		DifficultyButtonHandler dbh = GetComponent<DifficultyButtonHandler>();
		foreach (Pack pack in GM.instance.packs)
		{
			GameObject button = Instantiate(packButtonPrefab);
			button.name = "Pack " + pack.id;
			button.transform.SetParent(packPages[pack.id / packsPerPage].transform, false);
			ButtonContents bc = button.GetComponent<ButtonContents>();

			// Only widths are kept, so a size reads as a square grid, e.g. 6x6-7x7.
			string size = pack.getMinLevelSize() + "x" + pack.getMinLevelSize();
			if (pack.getMaxLevelSize() != pack.getMinLevelSize())
				size += "-" + pack.getMaxLevelSize() + "x" + pack.getMaxLevelSize();
			bc.playNameLabel.text = pack.title;
			bc.playDetailsLabel.text = pack.getNumLevelsCompleted() + " / " + pack.numLevels;
			bc.playGridLabel.text = size;
			bc.buyNameLabel.text = pack.title;
			bc.buyNumLevelsLabel.text = pack.numLevels + " levels";
			bc.buyGridLabel.text = size;
			bc.buyDetailsLabel.text = pack.description;
			bc.keyIcon.GetComponentInChildren<Text>().text = Store.GetAmountForItem(pack.buyCode).ToString();

			bool unlocked = pack.buyCode == "free" || Soomla.Store.StoreInventory.GetItemBalance(pack.buyCode) > 0;
			bool soon = pack.buyCode == "soon";
			bc.playButtonGO.SetActive(unlocked);
			bc.buyButtonGO.SetActive(!unlocked && !soon);
			bc.soonButtonGO.SetActive(soon);
			bc.completedIcon.SetActive(pack.isPackComplete());
			dbh.createDifficultyButton(pack.averageDifficulty, unlocked, button.transform);
			pack.buttonContent = bc;

			int packId = pack.id;
			button.GetComponent<Button>().onClick.AddListener(() => handler.startLevel(packId));
		}
		pagedScroll.childrenCount = pagedScroll.content.childCount;
		keysTotal.text = Soomla.Store.StoreInventory.GetItemBalance("Pack Keys").ToString();
		hintsTotal.text = Soomla.Store.StoreInventory.GetItemBalance("Hints").ToString();
	}

	///<summary>Jumps to the page; the paged scroll only jumps, so immediately changes nothing</summary>
	public void scrollToPage(int page, bool immediately)
	{
		float pageWidth = pagedScroll.content.rect.width / pagedScroll.childrenCount;
		pagedScroll.scrollTo(page * pageWidth, (pagedScroll.childrenCount - 1) * pageWidth);
	}

	public void pulsePackKey()
	{
		pulse(keysTotal, "Pack Keys");
	}

	public void pulseHints()
	{
		pulse(hintsTotal, "Hints");
	}

	///<summary>Shows the new balance on the counter and pulses it</summary>
	private void pulse(Text counter, string currency)
	{
		counter.text = Soomla.Store.StoreInventory.GetItemBalance(currency).ToString();
		Sequence seq = DOTween.Sequence();
		seq.Append(counter.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.InCubic));
		seq.Append(counter.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.InCubic).SetDelay(0.1f));
		seq.Play();
	}
}
