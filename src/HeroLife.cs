/*
 * Draws a hero HP bar whose X scale is mapped linearly from a 0 to 1 life fraction, and registers
 * updateHeroHP as the summoned hero's HP callback when IsPlayer is set. When life drops without
 * regeneration, it also plays a scale tween on a second effect sprite from the old bar scale to
 * the new one. For the player, it shows the alert sprites at or below hpAlertPoint. A looping
 * iTween value drives SetSpriteColor, which pulses the alert sprites' alpha and scale only while
 * the first of them is enabled.
 */
using UnityEngine;

public class HeroLife : MonoBehaviour
{
	[SerializeField]
	private UISprite lifeSprite;
	
	[SerializeField]
	private UILabel name;
	
	[SerializeField]
	private UISprite[] lifeAlertSprite;
	
	[SerializeField]
	private UISprite lifeAlertIcon;
	
	[SerializeField]
	private UISprite lifeEffect;
	
	private TweenScale lifeTween;
	private TweenScale lifeEffectTween;

	/// <summary>
	/// The bar width runs from MIN at zero life to MAX at full life, so even an empty bar keeps the
	/// MIN width.
	/// </summary>
	[SerializeField]
	private float MAX_HP_BAR_SCALE_X = 266f;
	
	[SerializeField]
	private float MIN_HP_BAR_SCALE_X = 53f;
	
	[SerializeField]
	private float HP_BAR_SCALE_Y = 50f;

	[SerializeField]
	private bool IsPlayer = true;

    /// <summary>
    /// Every alert sprite is scaled from this base, which is taken from the first alert sprite in
    /// Start.
    /// </summary>
    private Vector3 alertScale;
    
    /// <summary>
    /// The last life fraction applied to the bar; it starts at full.
    /// </summary>
    private float lifeAmount = 1f;
	
	public float hpAlertPoint = 0.3f;
	
	public void Start()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

		this.lifeTween = lifeSprite.GetComponent<TweenScale>();
		this.lifeEffectTween = lifeEffect.GetComponent<TweenScale>();
		
		UnitManager unitMgr = GameObject.Find("GameCore").GetComponent<UnitManager>();
		
		if(this.IsPlayer == true)
		{
			Hero player = unitMgr.SummonedHero;
			player.updateHPDelegate = new Hero.UpdateHeroHPDelegate(this.updateHeroHP);
		}
        if (lifeAlertSprite.Length > 0) alertScale = lifeAlertSprite[0].transform.localScale;
        FlashSprite();
	}
	
	public void updateHeroHP(float updatedAmount, bool lifeRegen)
	{
		bool effect = false;
		
		if(lifeRegen == false)
		{
			// Any decrease from the stored amount counts as a drop; regeneration updates never
			// start the effect.
			effect = this.lifeAmount - updatedAmount > 0;
		}
		
		//IF the ammount changed
		if(System.Math.Abs(updatedAmount-this.lifeAmount) > 0.01)
		{
			// Changes of 0.01 or less are ignored and leave the stored amount, bar, effect and
			// alerts untouched; for example, 0.5 to 0.505 keeps the bar at 0.5.
			this.lifeAmount = updatedAmount;
			
	        // With the defaults, a life of 0.5 gives 0.5*(266-53)+53 = 159.5 for X.
	        Vector3 scale = new Vector3(
				this.lifeAmount * (this.MAX_HP_BAR_SCALE_X-this.MIN_HP_BAR_SCALE_X) + this.MIN_HP_BAR_SCALE_X, 
				this.HP_BAR_SCALE_Y, 
				1
			);
			
	        //Play life Effect
	        if (effect)
	        {
				// The effect tween must read the bar's old scale before the assignment below
				// overwrites it.
				this.lifeEffectTween.from = this.lifeSprite.cachedTransform.localScale;
				this.lifeEffectTween.to = scale;
				this.lifeEffectTween.Reset();
				this.lifeEffectTween.enabled = true;
	        }

	        this.lifeSprite.cachedTransform.localScale = scale;

 
			if(this.IsPlayer == true)
			{
                // Alerts are hidden above hpAlertPoint and shown at or below it, so exactly 0.3
                // shows them.
                if (lifeAmount > hpAlertPoint)
                {
                    for (int i = 0; i < lifeAlertSprite.Length; i++)
                        lifeAlertSprite[i].enabled = false;
                }
                else
                {
                    for (int i = 0; i < lifeAlertSprite.Length; i++)
                        lifeAlertSprite[i].enabled = true;
                }
			}
		}
		
	}
	
	void LifeScaleFinished()
	{
	}
	
	private void FlashSprite()
	{
		// Ping-pongs a value between 0.5 and 1 over half a second each way, calling SetSpriteColor
		// by name on every update.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5, "to", 1, "time", 0.5f, 
                        "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "onupdate", "SetSpriteColor"));
	}
	
	private void SetSpriteColor(float value)
	{
        if (IsPlayer == true && lifeAlertSprite != null && lifeAlertSprite.Length > 0 && lifeAlertSprite[0].enabled == true)
        {
            if (lifeAlertSprite != null)
                for (int i = 0; i < lifeAlertSprite.Length; i++)
                {
                    lifeAlertSprite[i].color = new Color(lifeAlertSprite[i].color.r, lifeAlertSprite[i].color.g, lifeAlertSprite[i].color.b, value);
                    // A value of 0.5 to 1 becomes the alpha and scales the sprite to 1.5 to 2
                    // times the base scale, with Z fixed at 1.
                    lifeAlertSprite[i].transform.localScale = new Vector3(alertScale.x * (1 + value), alertScale.y * (1 + value), 1);
                }
        }
	}
	
}
