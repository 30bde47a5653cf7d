/*
 * Toggles an item panel with two position tweens. When they finish, their from and to values are
 * swapped, so the next press plays them in the other direction. finishShow blocks presses from the
 * start of a tween until FinishTweenItemPanel runs.
 */
using UnityEngine;

public class ItemPanel : MonoBehaviour
{
	[SerializeField]
	private TweenPosition panelTweenPosition;
	
	[SerializeField]
	private TweenPosition buttonTweenPosition;
	
	public bool isShowing;
	private bool finishShow = true;
    public bool disableButton;

    public void OnReleaseItemButton()
    {
		if(!finishShow || disableButton){ return; }
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		this.isShowing = !this.isShowing;
		this.finishShow = false;
		this.panelTweenPosition.Reset();
		this.panelTweenPosition.enabled = true;
		this.buttonTweenPosition.Reset();
		this.buttonTweenPosition.enabled = true;
		
    }
	
	public void FinishTweenItemPanel()
	{
		this.finishShow = true;
		
		Vector3 temp = panelTweenPosition.to;
		panelTweenPosition.to = panelTweenPosition.from;
		panelTweenPosition.from = temp;
		panelTweenPosition.enabled = false;
		
		temp = buttonTweenPosition.to;
		buttonTweenPosition.to = buttonTweenPosition.from;
		buttonTweenPosition.from = temp;
		
		this.buttonTweenPosition.enabled = false;
	}
	
}
