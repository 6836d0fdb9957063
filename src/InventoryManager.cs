/*
 * Exposes the ItemManager's coin, retry and game-item counts as getters and delta adders, and
 * copies those counts onto the count labels of the item slots in the scene. Shuffle, hammer and
 * brush calls look up their game item by function through GetGameItem on every call, so nothing is
 * cached between calls. ShowLabels scans every UIStorageItem in the scene each time it runs.
 */
using UnityEngine;
using NorneFen.UI;
using PopStarArcade;

/// <summary>
/// The player's coins, retries and game items, kept as the counts of the ItemManager's items; each
/// Set* call adds its delta. The in-game item bar shows each slot's count on its "Label (Count)".
/// </summary>
public class InventoryManager : NorneFen.ManagerBase<InventoryManager>
{
	/// <summary>
	/// A negative delta spends: for example, 50 coins with a delta of -20 leaves 30.
	/// </summary>
	public void SetPlayerCoins(int delta) { ItemManager.instance.coinItem.itemCount += delta; }

	public int GetPlayerRetries() { return ItemManager.instance.retryItem.itemCount; }
	public void SetPlayerRetries(int delta) { ItemManager.instance.retryItem.itemCount += delta; }

	/// <summary>
	/// This needs a Game template whose function is Shuffle; otherwise GetGameItem returns null and
	/// reading itemCount throws.
	/// </summary>
	public int GetPlayerShuffles() { return GetGameItem(GameItemFunction.Shuffle).itemCount; }
	public void SetPlayerShuffles(int delta) { GetGameItem(GameItemFunction.Shuffle).itemCount += delta; }

	public int GetPlayerHammers() { return GetGameItem(GameItemFunction.Hammer).itemCount; }
	public void SetPlayerHammers(int delta) { GetGameItem(GameItemFunction.Hammer).itemCount += delta; }

	public int GetPlayerBrushes() { return GetGameItem(GameItemFunction.Paint).itemCount; }
	public void SetPlayerBrushes(int delta) { GetGameItem(GameItemFunction.Paint).itemCount += delta; }

	/// <summary>
	/// Only the in-game UI type refreshes the labels; any other value does nothing.
	/// </summary>
	public void UpdateInventoryLabels(int uiType)
	{
		if (uiType == (int)ZPLAYUIType.InGame)
			UpdateInventoryLabels();
	}

	public void UpdateInventoryLabels()
	{
		ShowLabels(true);
	}

	public void HideInventoryLabels()
	{
		ShowLabels(false);
	}

	private void ShowLabels(bool show)
	{
		// Passing true to GetComponentsInChildren includes inactive labels, so a label hidden
		// earlier can be found and shown again.
		foreach (UIStorageItem slot in FindObjectsOfType<UIStorageItem>())
		{
			foreach (UILabel label in slot.GetComponentsInChildren<UILabel>(true))
			{
				// Only labels named exactly "Label (Count)" on slots that hold an item instance
				// are touched; the text is refreshed even when hiding.
				if (label.name != "Label (Count)" || slot.itemInstance == null)
					continue;
				label.gameObject.SetActive(show);
				label.text = slot.itemInstance.itemCount.ToString();
			}
		}
	}

	/// <summary>
	/// The first Game template with a matching function wins; it returns null when none matches.
	/// </summary>
	private PopStarArcade.ItemInstance GetGameItem(GameItemFunction function)
	{
		foreach (GameItem template in ItemManager.instance.GetItemTemplates(ItemType.Game))
			if (template.itemFunction == function)
				return ItemManager.instance.GetItem(template);
		return null;
	}
}
