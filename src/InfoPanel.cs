using UnityEngine;

/// <summary>
/// Details of the choice last clicked in the loadout screen.
/// </summary>
public class InfoPanel : MonoBehaviour {
	[SerializeField] private UISprite icon;
	[SerializeField] private UISysFontLabel title;
	[SerializeField] private UISysFontLabel description;

	public void setupInfo(Definition def) {
		icon.spriteName = def.GetAttributeValue("icon");
		title.Text = Localization.instance.Get(def.GetAttributeValue("name"));
		description.Text = Localization.instance.Get(def.GetAttributeValue("Description"));
	}

	public void showInfo(bool show) {
		gameObject.SetActive(show);
	}
}
