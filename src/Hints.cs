using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Spends a hint to put the solution's number into a square and lock it there.
/// </summary>
public class Hints : MonoBehaviour
{
	public static Sequence seq;				//the pulse of the last hinted square

	public void refreshNumHints()
	{
		GetComponent<LevelLayout>().hintsTotal.text = Soomla.Store.StoreInventory.GetItemBalance("Hints").ToString();
	}

	///<summary>Corrects the selected square, or a random wrong one when none that can be edited is selected</summary>
	public void executeHint(TileContents currentTile, List<TileContents> tiles, int[] values)
	{
		Pack pack = GM.instance.currentPack;
		string[] solution = pack.solution[GM.instance.currentLevel];
		int[] answers = new int[tiles.Count];	//the solution's value for each tile id
		for (int i = 0; i < solution.Length; i++)
			answers[int.Parse(solution[i])] = i + 1;

		TileContents target = currentTile;
		if (!canEdit(target))
		{
			List<TileContents> wrong = new List<TileContents>();
			foreach (TileContents tile in tiles)
				if (canEdit(tile) && values[tile.tileId] != answers[tile.tileId])
					wrong.Add(tile);
			if (wrong.Count == 0)
				return;
			target = wrong[Random.Range(0, wrong.Count)];
		}
		int answer = answers[target.tileId];
		Soomla.Store.StoreInventory.TakeItem("Hints", 1);

		foreach (TileContents tile in tiles)
			if (tile != target && canEdit(tile) && values[tile.tileId] == answer)
			{
				tile.textLabel.text = string.Empty;
				pack.setTile(tile);
			}
		target.textLabel.text = answer.ToString();
		pack.setTile(target);
		target.thisTile.enabled = false;	//locked: drawn locked, and reset by clearAllEntries

		seq = DOTween.Sequence();
		seq.Append(target.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.InCubic));
		seq.Append(target.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InCubic));
		seq.Play();

		LevelHandler handler = GetComponent<LevelHandler>();
		handler.deselectTile();
		handler.setAllTileColours();
		handler.setAllLinks();
		handler.setCompleteness();
	}

	///<summary>A square with a button that no hint has locked</summary>
	private bool canEdit(TileContents tile)
	{
		return tile != null && tile.thisTile != null && tile.thisTile.enabled;
	}
}
