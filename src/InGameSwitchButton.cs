/*
 * Swaps two button groups between a front and a back position by running a pair of position tweens
 * in opposite directions. Clicks are ignored while either tween is still running or while
 * disableSwitch is set. showingSkills records which group is in front after each swap.
 */
using UnityEngine;

public class InGameSwitchButton : MonoBehaviour
{
	[SerializeField]
	private TweenPosition skillsTween;
	
	[SerializeField]
	private TweenPosition summonTween;
	
	[SerializeField]
	private UISprite switchPanelBase;
	
	[SerializeField]
	private Vector3 BUTTON_FRONT_POS = new Vector3(90f,80f,-2f);
	
	[SerializeField]
	private Vector3 BUTTON_BACK_POS = new Vector3(110f,60f,0f);

    private UIImageButton switchButton;
    
    private bool showingSkills = true;
    public bool disableSwitch;
	
	void Start()
	{
		// The width follows the screen aspect at a height of 720, minus 400, using integer
		// division; 1280x720 gives 880 and 2400x1080 gives 1200.
		this.switchPanelBase.cachedTransform.localScale = new Vector3((UnityEngine.Screen.width*720/UnityEngine.Screen.height - 400),46f,1);
        switchButton = GetComponent<UIImageButton>();
		this.skillsTween.eventReceiver = base.gameObject;
		this.skillsTween.callWhenFinished = "HandleButtonSwitchEnd";
	}

	void OnClick()
	{
		if(this.skillsTween.enabled == true || this.summonTween.enabled == true || disableSwitch)
		{
			return;
		}
		
		this.Switch();
	}

    public void Switch()
    {
		if(this.showingSkills == true)
		{
			this.skillsTween.from = BUTTON_FRONT_POS;
			this.skillsTween.to = BUTTON_BACK_POS;
			
			this.summonTween.from = BUTTON_BACK_POS;
			this.summonTween.to = BUTTON_FRONT_POS;
		}
		else
		{
			this.skillsTween.from = BUTTON_BACK_POS;
			this.skillsTween.to = BUTTON_FRONT_POS;
			
			this.summonTween.from = BUTTON_FRONT_POS;
			this.summonTween.to = BUTTON_BACK_POS;
		}

		// Reset rewinds both tweens before they are enabled, so each one starts at its newly set
		// from value.
		this.skillsTween.Reset();
		this.summonTween.Reset();
		this.skillsTween.enabled = true;
		this.summonTween.enabled = true;

        this.showingSkills = !this.showingSkills;
    }
	
	void HandleButtonSwitchEnd()
	{
		
	}
}
