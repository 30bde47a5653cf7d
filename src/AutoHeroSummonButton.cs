/*
 * Runs a summon button whose presses start disallowed and are disallowed again after each accepted
 * click. CoolDownButton starts the cooldown by copying CoolDownTimerLimit into both the running
 * countdown and the fill button's fill duration, then triggers the fill. SetupButton points every
 * visual state of the fill button at the unit definition's assiIcon sprite. LockButton deactivates
 * the object and hides its background, glow and stick sprites.
 */
using UnityEngine;

public class AutoHeroSummonButton : SummonButton
{
	[SerializeField]
    private UISprite bg;
	
	[SerializeField]
	private UISprite[] stickImage;
	private float coolDownTimerLimit;
	
	private TweenColor tweenBGColor;
	
	private float coolDownTimer;
	
	public TweenColor TweenBGColor{
		get{ return this.tweenBGColor; }
		set{ this.tweenBGColor = value; }
	}
	
	public float CoolDownTimerLimit{
		get{ return this.coolDownTimerLimit; }
		set{ this.coolDownTimerLimit = value; }
	}

	public override void Awake()
	{
		base.Awake();
		// Presses start disallowed here; OnClick clears the flag again whenever the summon control
		// accepts a press.
		this.filledButton.allowPress = false;
	}
	
	public readonly Color[] HERO_ICON_COLOR = new Color[3]
    {
        new Color(225f/255f,26f/255f,0f/255f,255f/255f),
        new Color(205f/255f,116f/255f,25f/255f,255f/255f),
        new Color(0f/255f,168f/255f,189f/255f,255f/255f)
    };
	
	private Color[] HERO_ICON_TO_COLOR = new Color[3] 
	{
		new Color(255f/255f,29f/255f,0f/255f,255f/255f),
		new Color(255f/255f,137f/255f,17f/255f,255f/255f),
		new Color(0f/255f,149f/255f,251f/255f,255f/255f),
	};
	
    public override void LockButton()
    {
        HideIcon();
        gameObject.active = false;		
		// The background tween is optional, so it is only disabled when one was assigned.
		if(this.tweenBGColor != null)
		{
			this.tweenBGColor.enabled = false;
		}
		
		for(int i=0;i<this.stickImage.Length;++i)
		{
			this.stickImage[i].enabled = false;	
		}
		
		this.bg.enabled = false;
		this.glowBG.enabled = false;
    }
	
	public override void SetupButton(Definition unitDef)
	{
		
		
		// The MP cost text changes only when the label exists and the definition has a requireMP
		// entry; otherwise the label keeps its earlier text.
		if (mpLabel != null && unitDef.AttributeMap["requireMP"]!=null)
        {
            mpLabel.Text = unitDef.GetAttributeValue("requireMP");
        }
		buttonOnImageName = unitDef.GetAttributeValue("assiIcon");
		buttonOffImageName = unitDef.GetAttributeValue("assiIcon");
		
		// The four button states, the fill overlay and the target all use one icon, so the button
		// looks the same whether hovered, pressed or disabled; MakePixelPerfect then sizes the
		// target to that sprite.
		filledButton.normalSprite = buttonOnImageName;
	    filledButton.hoverSprite = filledButton.normalSprite;
	    filledButton.disabledSprite = filledButton.normalSprite;
	    filledButton.pressedSprite = filledButton.normalSprite;
	    filledButton.fillTarget.spriteName = filledButton.normalSprite;
		filledButton.target.spriteName = filledButton.normalSprite;
		filledButton.target.MakePixelPerfect();
		int attributeId = int.Parse(unitDef.Key.Substring(2));
	}
	  
	public override void FixedUpdate()
	{
		// The countdown runs only while positive and is set by CoolDownButton; inside FixedUpdate,
		// Time.deltaTime is the fixed step, so a limit of 5 with a 0.02 step reaches zero after
		// 250 steps.
		if(this.coolDownTimer > 0)
		{
			this.coolDownTimer -= Time.deltaTime;
			if(this.coolDownTimer <= 0)
			{
			}
		}
	}
	
    public override void OnClick()
    {
		if(enabled && summonControl != null)
		{
			// A non-null result marks the press as accepted; on null the button is left as it was.
			GameObject pressSummon = summonControl.PressedSummonButton(summonIndex, this.coolDownTimerIndex);
			
			if(pressSummon != null)
	        {
		        filledButton.allowPress = false;
		        filledButton.TriggerButton(false);
		        PlayReadyEffect(false);
	        }   
		}
    }
	
	public void CoolDownButton(object sender)
	{
		this.coolDownTimer = this.coolDownTimerLimit;
		// The fill duration is given the same value as the countdown, so both are driven by one
		// limit.
		this.filledButton.FillDuration = this.coolDownTimer;
		this.filledButton.TriggerButton(true);
	}
	
	public override void DisableButton(bool disable)
	{
		base.DisableButton(disable);
	}
}
