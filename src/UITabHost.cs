using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the tabs of a screen and shows one at a time. The first tab is shown a frame after the
/// start, once the tabs have built their rows and hidden themselves.
/// </summary>
public class UITabHost : MonoBehaviour {
	public UITabController[] tabs;

	public UITabController CurrentTab { get; private set; }

	IEnumerator Start() {
		yield return null;
		if (CurrentTab == null && tabs.Length > 0) {
			SelectTab(tabs[0]);
		}
	}

	public void SelectTab(UITabController tab) {
		CurrentTab = tab;
		foreach (UITabController other in tabs) {
			if (other != tab) {
				other.ShowPanel(false);
			}
		}
		tab.ShowPanel(true);
	}

	public void RefreshCurrentTab() {
		if (CurrentTab != null) {
			CurrentTab.RefreshTab(false);
		}
	}
}
