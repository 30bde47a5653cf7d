/*
 * Drives the in-game HUD: hero and buff icons, a countdown, voice and summon sounds, and an
 * animated message label. Start reads the selected profile and caches summon sounds, and Update
 * refreshes the remaining time while the match state is Normal. A message is a list of step codes
 * in messageSequence, with its text and scale keyed by step index. StageLabelNextStep applies one
 * step, and the tween finish callback calls it again until the list runs out. Start,
 * StartInGameEffect and TriggerCriticalWaveEffect each build such a list, tagged by effectID.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGamePanel : MonoBehaviour{
	
	[SerializeField]
	private UISprite heroIcon;
	
	[SerializeField]
	private GameObject heroLife;
	
	public GameObject HeroLife {
		get {return heroLife;}
		set {heroLife = value;}
	}

	[SerializeField]
	private GameObject enemyLife;
		
	public GameObject EnemyLife {
		get {return enemyLife;}
		set {enemyLife = value;}
	}

	[SerializeField]
	private UISprite enemyHeroIcon;

	[SerializeField]
	private UISprite iconPrefab;

	[SerializeField]
	private UISprite buffItemBg;

	[SerializeField]
	private Transform buffParent;

	[SerializeField]
	private UISysFontLabel timeLeftLabel;

	[SerializeField]
	private UISysFontLabel messageLabel;

	[SerializeField]
	private ItemManager itemManager;

	[SerializeField] 
	private GameTimer gameTimer;

	[SerializeField] 
	private LevelManager levelManager;

	[SerializeField] 
	private WaveResolver waveResolver;

	[SerializeField]
	private GameObject summonEffect;

	private Dictionary<string, AudioClip> summonSFX;

	private GameObject effectClone;

	private Localization loc;

	/// <summary>
	/// Steps in order: wait off screen to the left, slide to the centre, hold, then fade out while
	/// growing.
	/// </summary>
	private int[] defaultAnimationSequence = {TWEEN_WAIT_LEFT_SCREEN, TWEEN_TRANSLATE_RIGHT, TWEEN_WAIT_AT_CENTER, TWEEN_FADE_OUT};
	/// <summary>
	/// Pre-start banner: after holding, it fades out and back in at the centre, then slides off to
	/// the right.
	/// </summary>
	private int[] fadeAnimationSequence = {TWEEN_WAIT_LEFT_SCREEN, TWEEN_TRANSLATE_RIGHT, TWEEN_WAIT_AT_CENTER, TWEEN_FADE_OUT_AT_CENTER, TWEEN_FADE_IN_AT_CENTER, TWEEN_TRANSLATE_RIGHT_OUT_SCREEN};

	/// <summary>
	/// 0 is the pre-start banner, 1 the stage banner and 2 the critical-wave warning.
	/// FadingEffectCallback acts only on 0.
	/// </summary>
	private int effectID;
	/// <summary>
	/// The two dictionaries are keyed by KEY_MESSAGE_LABEL or KEY_MESSAGE_SCALE plus the two-digit
	/// step index, such as "label03". Each entry applies when that step starts.
	/// </summary>
	private List<int> messageSequence;
	private Dictionary<string, string> messageTextSequence;
	private Dictionary<string, Vector3> messageSequenceScale;

	private const string KEY_MESSAGE_LABEL = "label";
	private const string KEY_MESSAGE_SCALE = "scale";
	private const float MESSAGE_INIT_SCALE = 1f;
	private const float MESSAGE_TO_SCALE = 2f;
	private TweenPosition msgLabelTweenPos;
	private TweenColor msgLabelTweenColor;
	
	private UserProfile userProfile;

	private int currentDungeon;
	private int currentStage;
	private bool bossStage;

	private const int TWEEN_WAIT_LEFT_SCREEN = 0;
	private const int TWEEN_TRANSLATE_RIGHT = 1;
	private const int TWEEN_WAIT_AT_CENTER = 2;
	private const int TWEEN_FADE_OUT = 3;
	private const int TWEEN_FADE_OUT_AT_CENTER = 4;
	private const int TWEEN_FADE_IN_AT_CENTER = 5;
	private const int TWEEN_TRANSLATE_RIGHT_OUT_SCREEN = 6;

	/// <summary>
	/// Index of the next step in messageSequence. InitTweenEffect resets it to 0.
	/// </summary>
	private int messageLabelStep;

	// Use this for initialization
	void Start () {
		loc = Localization.instance;
		
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		ArmyUnitConfiguration armyUnitConfig = Manager.ArmyUnitConfig;
		string heroKey = userProfile.IngameHeroKey;

		currentDungeon = userProfile.CurrentDungeon;
		currentStage = userProfile.CurrentStage;
		
		// For any dungeon other than -10, the stage counts as a boss stage once currentStage
		// reaches the dungeon's stage total. For example, stage 5 of 5 is a boss stage.
		if(currentDungeon != -10){
			int totalStage = Manager.DungeonConfig.GetTotalStages(currentDungeon);
			bossStage = currentStage >= totalStage;
		}else
			bossStage = false;
		
		//set hero icon.
		Definition heroDef = armyUnitConfig.GetDefinitionByInternalKey(heroKey);
		if (heroIcon != null){
			heroIcon.spriteName = heroDef.GetAttributeValue("playerIcon");
			heroIcon.MakePixelPerfect();
		}

		//init summon effect. 
		if (effectClone == null){
			// This inactive copy is the template that AddSummonEffect clones and activates.
			effectClone = (GameObject)GameObject.Instantiate(summonEffect, Vector3.zero, Quaternion.identity);
			effectClone.SetActive(false);
		}

		PreloadSummonSound();
		
		if(enemyLife != null)
			enemyLife.SetActive(false);
		
		if (timeLeftLabel != null && levelManager.PlayerWinLose == PlayerWinLose.Normal){
			// A time limit of zero or less hides the timer's parent instead of showing a
			// countdown.
			if(gameTimer.TimeLimit > 0f){
 				timeLeftLabel.Text = FormatTime(gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond());
			}else{
				timeLeftLabel.Text = string.Empty;
				timeLeftLabel.transform.parent.gameObject.SetActive(false);
			}
		}
		
		if (waveResolver != null){
			// Only the first critical wave shows a banner; see TriggerCriticalWaveEffect.
			waveResolver.criticalWaveHandler += TriggerCriticalWaveEffect;
		}

		if(!Manager.UserProfileManager.ActiveTutorial)
			PlayStartVO();

		//init buff icons.
		if(itemManager != null && itemManager.ActivatedBuffKeys.Count > 0){
			int spaceBetween = 0;
			for(int i=0; i<itemManager.ActivatedBuffKeys.Count; i++){
				string itemKey = itemManager.ActivatedBuffKeys[i];
				Definition def = Manager.ItemConfig.GetDefinitionByInternalKey(itemKey);
				if(def.AttributeMap["icon"] != null){
					UISprite icon = (UISprite)GameObject.Instantiate(iconPrefab);
					icon.spriteName = def.GetAttributeValue("icon");
					Transform t = icon.transform;
					t.parent = buffParent;
					t.localPosition = new Vector3(spaceBetween, 0f, 0f);
					t.localScale = new Vector3(50f,50f,1f);
					spaceBetween += 35;
				}
			}
			buffItemBg.enabled = true;
		}else{
			buffItemBg.enabled = false;
		}
		
		if(levelManager.PendingStartGame && messageLabel!= null){
			//set message effect.
			effectID = 0;
			InitTweenEffect();
			// The exit step is left for FadingEffectCallback to queue once the start is no longer pending.
			messageSequence = new List<int>(fadeAnimationSequence).GetRange(0, fadeAnimationSequence.Length - 1);
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			
			StageLabelNextStep();
		}
		
		Debug.Log("Finish load InGamePanel ");
	}
	
	// Update is called once per frame
	void Update () {
		// The time is clamped at zero so it never goes negative. FormatTime then renders 75.4
		// seconds as 1:15.
		if(timeLeftLabel != null && levelManager.PlayerWinLose == PlayerWinLose.Normal){
			timeLeftLabel.Text = FormatTime(Mathf.Max(0f, gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond()));
		}
	}


	/// <summary>
	/// Spawns a copy of the summon effect at the bottom centre of the unit's body collider, and
	/// plays the unit's preloaded summon sound if there is one.
	/// </summary>
	public void AddSummonEffect(Unit unit){
		BoxCollider col = unit.BodyCollider;
		Transform unitParent = unit.transform.parent;	//wrapper.
		
		Vector2 lPos = col.transform.localPosition;
		Vector2 colCenter = col.center;
		Vector2 colSize = col.size;
		
		// For example, with the collider at local (1,2), a centre of (0,0.5) and a size y of 2,
		// the point is (1,1.5).
		colCenter = new Vector2(lPos.x + colCenter.x, lPos.y + colCenter.y - colSize.y / 2);			//get relative position to parent and using center - colSize.y /2
		colCenter = unitParent.TransformPoint(colCenter);												//do a transform point to get the world position.
		
		// z is one less than the unit's z, capped at 1. A unit at z 5 gives 1, and a unit at z 0
		// gives -1.
		Vector3 effectPos = new Vector3(colCenter.x, colCenter.y, Mathf.Min(unit.UnitTransform.position.z - 1f,1f));
		
		// A key missing from the preload, or one whose clip failed to load, plays nothing.
		if(summonSFX.ContainsKey(unit.SummonKey) && summonSFX[unit.SummonKey] != null){
			Manager.Audio.Play(summonSFX[unit.SummonKey]);
		}
		
		GameObject effect = (GameObject)GameObject.Instantiate(effectClone, effectPos, Quaternion.identity);
		effect.SetActive(true);
	}
	
	private void PlayStartVO(){
		string heroKey = Manager.UserProfileManager.GetSelectedProfile().IngameHeroKey;
		Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
		
		try{
			if(def != null && def.AttributeMap.ContainsKey("StartVOCount")){
				// Random.Range with int bounds excludes the upper bound, so a count of 3 picks
				// StartVO00, StartVO01 or StartVO02.
				int startVOCount = int.Parse((string)def.AttributeMap["StartVOCount"]);
				
				string vosfx = "Sound/VO/StartStage/" + def.Key + "/StartVO" + 
					UnityEngine.Random.Range(0, startVOCount).ToString("00");
				
				AudioClip clip = (AudioClip)Resources.Load(vosfx);
				Manager.Audio.Play(clip);
			}
		}catch (System.Exception e){
			Debug.Log(e.Message);
		}
	}
	
	/// <summary>
	/// Maps each selected summon key except "Lock" to a clip under Sound/VO/SummonSfx. The
	/// SummonSFX attribute gives the file name when present; otherwise the key itself is used.
	/// </summary>
	private void PreloadSummonSound(){
		summonSFX = new Dictionary<string, AudioClip>();
		
		UserProfile upro = Manager.UserProfileManager.GetSelectedProfile();
		List<string> selectedSummons = upro.SelectedSummonArmy;
		
		foreach(string summonKey in selectedSummons){
			if(summonKey == "Lock"){
				continue;
			}
			
			Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);
			string soundPath = summonKey;
			
			
			if(def.AttributeMap.ContainsKey("SummonSFX")){
				soundPath = (string)def.AttributeMap["SummonSFX"];
			}
			
			string sfxPath = "Sound/VO/SummonSfx/" + soundPath;
			AudioClip clip =  (AudioClip)Resources.Load(sfxPath);
			// Dictionary.Add throws if the same summon key appears twice in the army list.
			summonSFX.Add(summonKey, clip);
		}
	}

	/// <summary>
	/// If the pre-start list exists, the default steps are appended to it, so the banner continues
	/// from where it is. Otherwise a fresh list is set up.
	/// </summary>
	private void StartInGameEffect(){
		
		if(messageLabel != null){
			effectID = 1;
			int firstStep = 0;
			if(messageSequence != null){
				// Texts keyed at firstStep and firstStep+3 land on the off-screen wait and the
				// fade-out steps. With a five-step pre-start list, those keys are label05 and
				// label08.
				firstStep = messageSequence.Count;

				//add animation for displaying message.
				for (int i=0; i < defaultAnimationSequence.Length; i++){
					messageSequence.Add(defaultAnimationSequence[i]);
				}

			}else{
				InitTweenEffect();
				messageSequence = new List<int>(defaultAnimationSequence);
			}
			
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			
			// Boss stages show their text in red. Other stages add the DungeonConfig stage level,
			// unless currentDungeon is -10.
			if(bossStage){
				messageTextSequence.Add(KEY_MESSAGE_LABEL+firstStep.ToString("00"), loc.Get("txt_BossStage"));	
				messageLabel.color = Color.red;
			}else if(currentDungeon != -10){
				int stageLevel = Manager.DungeonConfig.GetStageLevel(currentDungeon, currentStage);
				messageTextSequence.Add(KEY_MESSAGE_LABEL+firstStep.ToString("00"), 
				                        loc.Get("txt_Stage")+" "+stageLevel);
			}else{
				messageTextSequence.Add(KEY_MESSAGE_LABEL+firstStep.ToString("00"), 
				                        loc.Get("txt_Stage"));
			}
			
			messageTextSequence.Add(KEY_MESSAGE_LABEL+(firstStep+3).ToString("00"), loc.Get("txt_Fight"));
			
			StageLabelNextStep();	
		}
		
		Debug.Log("Finish load InGamePanel.StartInGameEffect ");
	}

	private void InitTweenEffect(){
		messageLabelStep = 0;
		messageLabel.gameObject.active = true;
		//label tween position
		if(messageLabel.gameObject.GetComponent<TweenPosition>() == null){
			msgLabelTweenPos = messageLabel.gameObject.AddComponent<TweenPosition>();
		} 
		
		//label tween scale
		TweenScale tw = messageLabel.gameObject.GetComponent<TweenScale>();
		if(tw == null){
			tw = messageLabel.gameObject.AddComponent<TweenScale>();
		}
		// With from equal to to and the tween disabled, the scale holds until the fade-out step
		// configures it.
		tw.enabled = false;
		tw.from = messageLabel.cachedTransform.localScale*MESSAGE_INIT_SCALE;
		tw.to = messageLabel.cachedTransform.localScale*MESSAGE_INIT_SCALE;
		
		//label tween color
		if(messageLabel.gameObject.GetComponent<TweenColor>() == null){
			msgLabelTweenColor = messageLabel.gameObject.AddComponent<TweenColor>();
		}
		
		msgLabelTweenPos.style = UITweener.Style.Once;
		msgLabelTweenPos.method = UITweener.Method.EaseIn;
		msgLabelTweenPos.eventReceiver = this.gameObject;
		msgLabelTweenPos.callWhenFinished = "StageLabelNextStep";
		
		messageLabel.color = Color.white;
		messageLabel.transform.localScale = messageLabel.cachedTransform.localScale*MESSAGE_INIT_SCALE;
	}

	private void TriggerCriticalWaveEffect(int criticalWave){
		if(criticalWave == 1){	//first wave only.
			InitTweenEffect();	
			effectID = 2;
			messageSequence = new List<int>(defaultAnimationSequence);
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			
			// messageLabelStep is 0 after InitTweenEffect, so the warning text and its 50x50 scale
			// apply on the first step.
			messageTextSequence.Add(KEY_MESSAGE_LABEL+messageLabelStep.ToString("00"), loc.Get("txt_WaveWarning"));
			messageSequenceScale.Add(KEY_MESSAGE_SCALE+messageLabelStep.ToString("00"), new Vector3(50f,50f,0f));
			StageLabelNextStep();
		}
	}

	private string FormatTime(float second){
		int m = (int)second / 60;
		int s = (int)second % 60;
		return m.ToString("0") + ":" + s.ToString("00");
	}

	/// <summary>
	/// Runs when the fade-in at the centre ends. While the start is still pending, it jumps back to
	/// step 3 to fade out and in again. Otherwise it appends the slide-off step so the banner
	/// leaves.
	/// </summary>
	private void FadingEffectCallback(){
		if(effectID == 0){
			if(levelManager.PendingStartGame){
				messageLabelStep = 3;
			}else{
				messageSequence.Add(fadeAnimationSequence[fadeAnimationSequence.Length - 1]);
			}
			StageLabelNextStep();
		}
	}

	private void StageLabelNextStep(){
		// Past the end of the list the step is -1. The default case then returns at once, which
		// ends the chain.
		int animationStep = messageLabelStep > messageSequence.Count-1 ? -1 : messageSequence[messageLabelStep];
		switch(animationStep){
		default:
			return;
		case TWEEN_WAIT_LEFT_SCREEN:
			msgLabelTweenPos.from = new Vector3(-1700, 400f, 0f);
			msgLabelTweenPos.to = new Vector3(-1700, 400f, 0f);
			msgLabelTweenPos.duration = 0.5f;
			break;
		case TWEEN_TRANSLATE_RIGHT:
			msgLabelTweenPos.from = new Vector3(-1700, 400f, 0f);
			msgLabelTweenPos.to = new Vector3(0, 400f, 0f);
			msgLabelTweenPos.duration = 0.5f;
			break;
		case TWEEN_WAIT_AT_CENTER:
			msgLabelTweenPos.from = new Vector3(0, 400f, 0f);
			msgLabelTweenPos.to = new Vector3(0, 400f, 0f);
			msgLabelTweenPos.duration = 1f;
			break;
		// Alpha tweens to zero while the scale doubles over 0.5 seconds. Boss stages stay red to
		// match their banner.
		case TWEEN_FADE_OUT:
			
			
			msgLabelTweenColor.enabled = false;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			
			
			if(bossStage){
				msgLabelTweenColor.from = Color.red;
				msgLabelTweenColor.to = new Color(1f,0f,0f,0f);
			}else{
				msgLabelTweenColor.from = Color.white;
				msgLabelTweenColor.to = new Color(1f,1f,1f,0f);
			}
			
			msgLabelTweenColor.duration = 0.5f;

			TweenScale tw = messageLabel.gameObject.GetComponent<TweenScale>();
			tw.enabled = false;
			tw.style = UITweener.Style.Once;
			tw.method = UITweener.Method.Linear;
			tw.from = messageLabel.cachedTransform.localScale*MESSAGE_INIT_SCALE;
			tw.to = messageLabel.cachedTransform.localScale*MESSAGE_TO_SCALE;
			tw.duration = 0.5f;

			msgLabelTweenColor.Reset();		
			tw.Reset();	
			msgLabelTweenColor.enabled = true;
			tw.enabled = true;
			break;
		
		case TWEEN_FADE_OUT_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			msgLabelTweenColor.from = new Color(1f,1f,1f,1f);
			msgLabelTweenColor.to = new Color(1f,1f,1f,0f);
			msgLabelTweenColor.duration = 1f;
			msgLabelTweenColor.Reset();
			
			break;
			
		case TWEEN_FADE_IN_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			// This step reports to FadingEffectCallback instead, which lets the pre-start banner
			// loop or leave.
			msgLabelTweenColor.callWhenFinished = "FadingEffectCallback";
			msgLabelTweenColor.from = new Color(1f,1f,1f,0f);
			msgLabelTweenColor.to = new Color(1f,1f,1f,1f);
			msgLabelTweenColor.duration = 1f;
			msgLabelTweenColor.Reset();
			
			break;
		
		case TWEEN_TRANSLATE_RIGHT_OUT_SCREEN:			
			msgLabelTweenPos.from = new Vector3(0, 400f, 0f);
			msgLabelTweenPos.to = new Vector3(1700, 400f, 0f);
			msgLabelTweenPos.duration = 0.5f;
			
			break;
		}
		
		string key = KEY_MESSAGE_LABEL+messageLabelStep.ToString("00");
		if(messageTextSequence.ContainsKey(key)){
			messageLabel.Text = messageTextSequence[key];
			messageLabel.cachedTransform.localScale = messageLabel.cachedTransform.localScale;	//update label's transform.
		}
		
		key = KEY_MESSAGE_SCALE+messageLabelStep.ToString("00");
		if(messageSequenceScale.ContainsKey(key)){
			messageLabel.transform.localScale = messageSequenceScale[key];
		}
		
		// The position tween is restarted on every step, so its callback drives the chain, except on
		// the fades at centre, which their color tween alone ends.
		messageLabelStep++;	
		msgLabelTweenPos.Reset();
		msgLabelTweenPos.enabled = animationStep != TWEEN_FADE_OUT_AT_CENTER && animationStep != TWEEN_FADE_IN_AT_CENTER;
	}
}
