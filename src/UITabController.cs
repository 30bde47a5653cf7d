using UnityEngine;

/// <summary>
/// One tab of a UITabHost, on its tab button: a click selects it, and showing or hiding it shows
/// or hides its content panel.
/// </summary>
public class UITabController : MonoBehaviour {
	public GameObject panel;

	public virtual void ShowPanel(bool show) {
		ShowPanel(show, true);
	}

	public virtual void ShowPanel(bool show, bool playAnimation) {
		if (panel != null) {
			panel.SetActive(show);
		}
	}

	/// <summary>
	/// Shows the tab again so its rows are refreshed.
	/// </summary>
	public void RefreshTab(bool playAnimation) {
		ShowPanel(true, playAnimation);
	}

	void OnClick() {
		NGUITools.FindInParents<UITabHost>(gameObject).SelectTab(this);
	}
}
