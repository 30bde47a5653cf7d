using UnityEngine;

/// <summary>
/// One choice in the loadout table. A locked cell is dimmed but still reports its clicks, so the
/// info panel can show it.
/// </summary>
public class SelectTableCell : MonoBehaviour {
	public delegate void ClickCellHandler(SelectTableCell sender);

	public bool selectInSlot;

	[SerializeField] private UISprite icon;
	[SerializeField] private UISprite lockMask;

	private ClickCellHandler clickHandler;

	public Definition Def { get; private set; }

	public void SetupCell(Definition def, ClickCellHandler handler) {
		Def = def;
		clickHandler = handler;
		icon.spriteName = def.GetAttributeValue("icon");
		LockCell(false);
	}

	public void LockCell(bool isLock) {
		lockMask.enabled = isLock;
	}

	void OnClick() {
		if (clickHandler != null) {
			clickHandler(this);
		}
	}
}
