using UnityEngine;

/// <summary>
/// A named group of panels that PanelManager stacks; showing activates it, hiding deactivates it.
/// </summary>
public class UIPanelGroup : MonoBehaviour {
	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
