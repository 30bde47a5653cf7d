using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Spell ammo that hits enemies while flying, then on the "DoDamage" animation event converts
/// low-hp enemies into player units picked from a configured summon pool.
/// </summary>
public class MindControlSpell : Ammo
{
	/****   KEY CONST   ****/
	private const string DO_DAMAGE = "DoDamage";
	private const string SUMMON_UNIT = "Summon";
	/**** END KEY CONST ****/

	//-------- display object --------
	[SerializeField] private GameObject explosion;
	[SerializeField] private GameObject summonEffect;
	[SerializeField] private tk2dAnimatedSprite defaultAnimation;
	[SerializeField] private tk2dSpriteAnimator spriteAnimation;
	//-------- display object end --------

	//-------- config parameter --------
	[SerializeField] private bool followHero;
	//-------- config parameter end --------


	//-------- other object --------
	private List<Character> targets;
	private string summonPool;
	private GameObject globalConfig;
	private UnitManager unitManager;
	private EnvManager envManager;
	private HutongGames.PlayMaker.Actions.HeroControl heroControl;
	private Vector3 unitDeadPosition;
	//-------- other object --------

	//-------- convert key string --------
	private string KEY_MAX_HP = "maxLife";
	/// <summary>
	/// Indexes used below: 0 summon pool (comma-separated keys), 1 hp limit, 2 chance in 0..1, 3
	/// presence turns on skill locking.
	/// </summary>
	private readonly string[] KEY_SPECIAL_ATTACK_KEY = {"summonPool", "summonHpLimit", "chance", "lockSkill"};
	//-------- convert key string end --------



	public float speed = 10.0f;

	#region -------- Unity function --------
	/// <summary>
	/// 尚未初始化時呼叫的函數
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if(defaultAnimation != null)
		{
			// Two animation paths are wired: the tk2dAnimatedSprite fires DoDamage and ends the
			// spell, the tk2dSpriteAnimator fires Summon and hides itself on completion.
			defaultAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate);
			defaultAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteAnimation);
		}

		if(spriteAnimation != null)
		{
			spriteAnimation.AnimationEventTriggered = AnimationEventDelegate;
			spriteAnimation.AnimationCompleted = CompleteAnimation;
		}

		targets = new List<Character>();
		globalConfig = GameObject.Find("GameCore");
		unitManager = globalConfig.GetComponent<UnitManager>();
		envManager = globalConfig.GetComponent<EnvManager>();

		// Only the FSM's current active state is searched, so heroControl stays null if
		// HeroControl is not in that state at Awake; UnitDead then depends on it.
		PlayMakerFSM gameCoreFSM = globalConfig.GetComponent<PlayMakerFSM>();
		for(int i=0; i<gameCoreFSM.Fsm.ActiveState.Actions.Length; i++)
		{
			if(gameCoreFSM.Fsm.ActiveState.Actions[i] is HutongGames.PlayMaker.Actions.HeroControl)
			{
				heroControl = (HutongGames.PlayMaker.Actions.HeroControl)gameCoreFSM.Fsm.ActiveState.Actions[i];
			}
		}
	}
	#endregion -------- Unity function end --------


	#region -------- inheritance function --------
	/// <summary>
	/// [ Animation Event: Do Damage ]
	/// Delegate function
	/// </summary>
	/// <param name='sprite'>
	/// Sprite.
	/// </param>
	/// <param name='clip'>
	/// Clip.
	/// </param>
	/// <param name='frame'>
	/// Frame.
	/// </param>
	/// <param name='frameNum'>
	/// Frame number.
	/// </param>
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		if(frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
		{
			ChangeMind();
		}
	}
	/// <summary>
	/// 動畫播放完成時的 callback 函式
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="clipId">Clip identifier.</param>
	public void CompleteAnimation(tk2dAnimatedSprite sprite, int clipId)
	{
		Explode();
	}

	/// <summary>
	/// [ Animation Event: Summon ]
	/// Delegate function
	/// </summary>
	/// <param name='sprite'>
	/// Sprite.
	/// </param>
	/// <param name='clip'>
	/// Clip.
	/// </param>
	/// <param name='currentFrame'>
	/// Current frame.
	/// </param>
	public void AnimationEventDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int currentFrame)
	{
		// Event names are compared case-insensitively, so "summon" and "SUMMON" both trigger.
		if(clip.frames[currentFrame].eventInfo.ToUpper() == SUMMON_UNIT.ToUpper())
		{
			SummonArmy();
		}
	}
	/// <summary>
	/// 動畫播放完成時的 callback 函式
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="clip">Clip.</param>
	public void CompleteAnimation(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		spriteAnimation.GetComponent<Renderer>().enabled = false;
	}


	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if(IsFlying == true)
		{
			// Every Character touched while flying is added once, even if it leaves and re-enters.
			Character character = Unit.AttachedTo<Character>(other);
			if(character != null && !targets.Contains(character))
			{
				targets.Add(character);
			}
		}
	}
	#endregion -------- inheritance function end --------


	#region -------- customize function --------
	/// <summary>
	/// if target's hp less then chance, summon a dead enemy
	/// </summary>
	private void ChangeMind() {
		Character enemyCharacter = null;
		float chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[2]], CultureInfo.InvariantCulture);
		float randomResult = 0f;
		List<float> randomResultByTarget = new List<float>();
		
		//calc random chance by target
		for(int i=0; i<targets.Count; i++) {
			// One roll per target is drawn up front so each target's roll index matches its
			// position in targets.
			randomResult = UnityEngine.Random.Range(0f, 1f);
			randomResultByTarget.Add(randomResult);
		}

		//check if targets in range
		bool isInRange = false;
		for(int i=0; i<targets.Count; i++)
		{
			// A target qualifies only if alive, an enemy, and its remaining hp is at most
			// AttackPower; it is converted only when its roll is at or below chance.
			if(targets[i].Hp > 0 && targets[i].Hp <= AttackPower && targets[i].UnitType == UnitType.EnemyUnit) {
				enemyCharacter = targets[i];
				if(chance >= randomResultByTarget[i])
				{
					// Each converted enemy summons one unit; several qualifying targets produce
					// several summons.
					DestroyEnemy(enemyCharacter);
					SummonArmy();
					isInRange = true;
				}
			}
		}

		if(!isInRange)
		{
			// Fallback when nothing converted: hpLimit is split across all targets with integer
			// division, e.g. limit 100 over 3 targets deals 33 each; with zero targets the loop
			// body never runs.
			int hpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
			foreach(Character target in targets)
			{
				target.DealDamage((float)(hpLimit / targets.Count));
			}
		}
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		Destroy(transform.root.gameObject);
	}


	/// <summary>
	/// define how to destroy enemy animation
	/// </summary>
	private void DestroyEnemy(Character target) {
		//沉底
		Vector3 position = target.transform.parent.transform.position;
		unitDeadPosition = position;
		// Moving the body far off-screen hides it before death; the original position is kept in
		// unitDeadPosition as the summon spot.
		position.y = 20000;
		target.transform.parent.transform.position = position;

		//delete equipment
		target.ItemList.Clear();
		// Equipment is cleared before the killing blow so nothing carried is dropped or kept.
		target.BasicItemDict.Clear();

		//delete unit
		target.DealDamage(target.Hp);
	}
	
	/// <summary>
	/// Summon an Unit, from [ArmyUnitConfig.txt ACTUAL ], by Key mapping on [ArmyUnitConfig.txt INTERNAL ]
	/// </summary>
	private void SummonArmy() {
		//prepare summon key
		string keyPool = SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]];
		int hpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
		string[] keyConfig = keyPool.Split(',');
		// Picks a random key from the pool; Random.Range with ints excludes the upper bound, so
		// every entry is reachable.
		string key = keyConfig[UnityEngine.Random.Range(0, keyConfig.Length)];

		//find summon unit definition
		Definition definition = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
		//find exchange unit level
		for(int d=0; d<definition.LevelArray.Count; d++)
		{
			// Levels are walked from highest to lowest; the first with maxLife below hpLimit is
			// used, else the lowest level (last iteration) as a fallback.
			ObjectLevelDefinition levelDef = (ObjectLevelDefinition)definition.LevelArray[definition.LevelArray.Count-d-1];
			//get hp value
			int hp = int.Parse(levelDef.GetAttributeValue(KEY_MAX_HP));
			//set up unit by hp limit
			if(hp < hpLimit || d == definition.LevelArray.Count-1)
			{
				//get place
				Vector3 position = unitManager.GetNextSpawnPosition(definition, UnitOwner.Player);
				//call unit manager to create unit
				GameObject unit = unitManager.UnitSpawn(definition, position, UnitOwner.Player, false);
				Character unitCharacter = unit.GetComponentInChildren<Character>();
				//set up config
				unitCharacter = Manager.ArmyUnitConfig.SetupConfig(definition, unitCharacter, definition.LevelArray.Count-d);

				//listen unit dead event
				if(SpecialKeyConfig.ContainsKey(KEY_SPECIAL_ATTACK_KEY[3])) {
					// Only with the lock key set does the summoned unit's death release the skill
					// button and end this spell.
					unitCharacter.unitDeadEvent += new UnitEventHandler(UnitDead);
				}

				//設定生成點 X 軸座標, 要在螢幕畫面內
				if(followHero)
				{
					// Spawn x is clamped to the background's left edge so the unit appears inside
					// the playfield.
					float spawnX = unitManager.SummonedHero.transform.position.x;
					if(envManager.BgBound.xMin > spawnX)
						spawnX = envManager.BgBound.xMin;
					unit.transform.position = new Vector3(spawnX, unit.transform.position.y, unit.transform.position.z);
				}
				else
				{
					if(envManager.BgBound.xMin > unitDeadPosition.x)
						unitDeadPosition.x = envManager.BgBound.xMin;
					unit.transform.position = new Vector3(unitDeadPosition.x, unit.transform.position.y, unit.transform.position.z);
				}

				AddSummonEffect(unitCharacter);
				//減少須求人口
				if(definition.AttributeMap.ContainsKey("requireMP"))
					MPGenerator.PlayerMP += float.Parse((string)definition.AttributeMap["requireMP"]);

				// Only one unit is spawned per call.
				break;
			}
		}
	}

	/// <summary>
	/// 生出召喚特效
	/// </summary>
	/// <param name="unit"></param>
	private void AddSummonEffect(Character unit)
	{
		BoxCollider collider = unit.BodyCollider;
		Transform parent = unit.transform.parent;
		//碰撞盒相對 root 而言的座標
		Vector2 colliderPos = collider.transform.localPosition;
		//碰撞盒相對 Parent 而言的座標
		Vector2 colliderCenter = collider.center;
		//碰撞盒 size
		Vector2 colliderSize = collider.size;
		// Effect is placed at the bottom centre of the body collider: centre y minus half the
		// height.
		colliderCenter = new Vector2(colliderPos.x + colliderCenter.x, colliderPos.y + colliderCenter.y - colliderSize.y / 2);
		colliderCenter = parent.TransformPoint(colliderCenter);
		//生產特效座標
		Vector3 effectPosition = new Vector3(colliderCenter.x, colliderCenter.y, Mathf.Min(unit.UnitTransform.position.z - 1, 1));
		Instantiate(summonEffect, effectPosition, Quaternion.identity);
	}

	/// <summary>
	/// Listen unit dead event
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void UnitDead(object sender)
	{
		// Re-enables the locked skill button at config "spIndex", then destroys the spell unless its
		// clip already did.
		if(SpecialKeyConfig.ContainsKey(KEY_SPECIAL_ATTACK_KEY[3]))
		{
			SkillButton lockButton = heroControl.GetSkillButtonByIndex(int.Parse((SpecialKeyConfig["spIndex"])));
			lockButton.DisableButton(true);
			lockButton.isLock = false;
			lockButton.FilledButton.TriggerButton(true);
			if(this != null)
				Explode();
		}
	}
	#endregion -------- customize function end --------

}
