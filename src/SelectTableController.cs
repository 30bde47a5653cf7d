using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table of choices of a loadout tab: one cell per definition, laid out by its UITable.
/// </summary>
public class SelectTableController : MonoBehaviour {
	[SerializeField] private SelectTableCell cellPrefab;
	[SerializeField] private UITable table;

	private List<SelectTableCell> cells = new List<SelectTableCell>();

	public void AddCells(SelectionTab tab, List<Definition> defList, SelectTableCell.ClickCellHandler handler) {
		foreach (SelectTableCell cell in cells) {
			Destroy(cell.gameObject);
		}
		cells.Clear();
		foreach (Definition def in defList) {
			SelectTableCell cell = (SelectTableCell)Instantiate(cellPrefab);
			cell.transform.parent = table.transform;
			cell.transform.localScale = Vector3.one;
			cell.SetupCell(def, handler);
			cells.Add(cell);
		}
		table.Reposition();
	}

	/// <summary>
	/// The cell of that very definition, or null.
	/// </summary>
	public SelectTableCell FindCellWithDef(Definition def) {
		return cells.Find(cell => cell.Def == def);
	}

	public void LockAllCells() {
		foreach (SelectTableCell cell in cells) {
			cell.LockCell(true);
		}
	}

	public void UnlockAllUnselectedCells() {
		foreach (SelectTableCell cell in cells) {
			if (!cell.selectInSlot) {
				cell.LockCell(false);
			}
		}
	}

	/// <summary>
	/// Fits the sliding table's clip to the screen width.
	/// </summary>
	public void CalculateTableWidth() {
		UIPanel panel = GetComponent<UIPanel>();
		Vector4 clip = panel.clipRange;
		clip.z = Screen.width;
		panel.clipRange = clip;
	}
}
