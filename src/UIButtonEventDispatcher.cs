using UnityEngine;

/// <summary>
/// Forwards NGUI's click on its button to the subscribed handlers.
/// </summary>
public class UIButtonEventDispatcher : MonoBehaviour {
	public delegate void ButtonEventHandler(GameObject sender);

	public event ButtonEventHandler ClickHandler;

	void OnClick() {
		if (ClickHandler != null) {
			ClickHandler(gameObject);
		}
	}
}
