/*
 * Exposes a public glow sprite field on a lobby button object.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour {

    public UISprite glow;

	public void Start () {
        
	}

    public void OnClick()
    {
    }

    public void OnPress(bool isPressed)
    {
    }
}
