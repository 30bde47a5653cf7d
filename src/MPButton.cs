/*
 * Shows the player's MP from the static MPGenerator.PlayerMP each frame as a fill bar and a
 * rounded number. It fades in and loops a glow while MP is at or above RequireMP and the generator
 * is below its max level. A press, accepted only while AllowPass is set, asks the generator to
 * upgrade. On success it plays a sound, fades the glow out, relabels the level and calls
 * mpLevelUpHandler.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonEventDispatcher))]
[RequireComponent(typeof(BoxCollider))]
public class MPButton : MonoBehaviour
{
	public delegate void MpLevelUpHandler();
	public MpLevelUpHandler mpLevelUpHandler;
	[SerializeField]
	private UIFilledSprite mpBar;
	
	[SerializeField]
	private UISprite[] blueBar;
	
	[SerializeField]
	private UISprite readyGlow;
	
	private TweenAlpha readyGlowTweenAlpha;
	private bool isEnoughToUpgrade;
    
	[SerializeField]
	private UISysFontLabel popcornText;
	
	[SerializeField]
	private UISysFontLabel popcornLvText;
    
	[SerializeField]
	private UISprite mpButtonBG;
	private MPGenerator mpGenerator;
	private UISlicedSprite background;
	
	private bool allowPass = false;
	Localization loc;

	public bool AllowPass{
		get{ return this.allowPass; }
		set{ this.allowPass= value; }
	}
	
	public void Start()
	{
		// The width follows the screen aspect at a height of 720, minus 130, using integer
		// division; 1280x720 gives 1150.
		mpButtonBG.cachedTransform.localScale = new Vector3((UnityEngine.Screen.width*720/UnityEngine.Screen.height - 130),174f,1);
		mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();
        loc = Localization.instance;
        UIButtonEventDispatcher eventDispatcher = GetComponent<UIButtonEventDispatcher>();
        
        eventDispatcher.ClickHandler += OnReleaseMPButton;
		
        // This label is overwritten on the next line from the generator's current level, so the
        // generator's value is what shows.
        UpdateMPColor(Manager.UserProfileManager.GetSelectedProfile().MPLevel-1);
		this.popcornLvText.Text = loc.Get("txt_Level") + " " + (this.mpGenerator.CurrentMPLevel+1).ToString();
		
		this.readyGlowTweenAlpha = readyGlow.GetComponent<TweenAlpha>();
	}
	
	public void Update()
	{
		// The fill is MP over Capacity, so 45 of 90 gives 0.5; the "0." format rounds to a whole
		// number, so 45.6 shows as 46.
		mpBar.fillAmount = MPGenerator.PlayerMP/this.mpGenerator.Capacity;
        popcornText.Text = MPGenerator.PlayerMP.ToString("0.");
        
        //when fill amount is enough for level up, trigger animation start
    	if (MPGenerator.PlayerMP >= this.mpGenerator.RequireMP && !this.mpGenerator.IsMaxMPLevel() && isEnoughToUpgrade == false)
		{  
			this.StartLevelUpAnimation(true);
		}
    	else if (MPGenerator.PlayerMP < this.mpGenerator.RequireMP && isEnoughToUpgrade == true)
		{
    		// Dropping below RequireMP fades the glow out once; the max-level check guards only
    		// the fade-in.
    		this.StartLevelUpAnimation(false);
		}
	}
	
	private void StartLevelUpAnimation(bool trigger)
	{	
		// This flag records the direction last started, so Update calls again only when the
		// condition changes.
		this.isEnoughToUpgrade = trigger;
		readyGlow.enabled = true;
		
		if(trigger == true)
		{
			this.readyGlowTweenAlpha.from = 0;
			this.readyGlowTweenAlpha.to = 1;
			this.readyGlowTweenAlpha.style = UITweener.Style.Once;
			this.readyGlowTweenAlpha.duration = 0.5f;
			this.readyGlowTweenAlpha.eventReceiver = base.gameObject;
			// When the fade-in ends, the tween calls LoopLevelUpGlowEffect by name, which switches
			// to an endless one-second ping-pong.
			this.readyGlowTweenAlpha.callWhenFinished = "LoopLevelUpGlowEffect";
		}
		else
		{
			this.readyGlowTweenAlpha.from = 1;
			this.readyGlowTweenAlpha.to = 0;
			this.readyGlowTweenAlpha.duration = 0.5f;
			this.readyGlowTweenAlpha.style = UITweener.Style.Once;
			// Clearing the callback keeps a fade-out from handing over to the loop.
			this.readyGlowTweenAlpha.callWhenFinished = string.Empty;
		}
		
		this.readyGlowTweenAlpha.Reset();
		this.readyGlowTweenAlpha.enabled = true;
	}
	public void LoopLevelUpGlowEffect()
	{
		this.readyGlowTweenAlpha.from = 1;
		this.readyGlowTweenAlpha.to = 0;
		this.readyGlowTweenAlpha.duration = 1f;
		this.readyGlowTweenAlpha.style = UITweener.Style.PingPong;
		this.readyGlowTweenAlpha.callWhenFinished = string.Empty;
		this.readyGlowTweenAlpha.Reset();
		this.readyGlowTweenAlpha.enabled = true;
	}
	
	private void UpdateSpriteAlpha(float value)
	{
		
	}
	public void UpdateMPColor(int level)
	{
        // One is added to the level, so a generator level of 0 reads as "Level 1".
        this.popcornLvText.Text = loc.Get("txt_Level") + " " + (level+1).ToString();
	}
    public void OnReleaseMPButton(GameObject sender)
    {
		if(!this.AllowPass) 
		{
			return;
		}
		  
		Debug.Log("OnClick mpBar");
		
        // Because of short-circuiting, the upgrade is attempted only when MP already reaches
        // RequireMP.
        if (MPGenerator.PlayerMP >= this.mpGenerator.RequireMP && mpGenerator.UpgradeMPGenerator() == true)
        {            
			Manager.Audio.SoundControl.PlaySFX(8, false); // level_up is 8
			this.StartLevelUpAnimation(false);
            UpdateMPColor(mpGenerator.CurrentMPLevel);
			if(this.mpLevelUpHandler != null)
			{
				this.mpLevelUpHandler();	
			}
        }
    }
}
