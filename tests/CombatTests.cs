using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class CombatTests {
	private readonly UserProfile profile;

	public CombatTests() {
		Boot.Start();
		profile = Manager.UserProfileManager.GetSelectedProfile();
	}

	private static Hero Hero { get { return BattleScene.Units.SummonedHero; } }

	/// <summary>
	/// A battle with the waves stopped and the hero's own FSM off, so only the test's shots hit.
	/// </summary>
	private static Character Field() {
		BattleScene.Enter();
		Player.Run(0.1f);
		BattleScene.Units.StopWaveResolver();
		Hero.Fsm.enabled = false;
		Hero.GetComponent<exSpriteAnimation>().Stop();
		Character enemy = BattleScene.Units.UnitCounter.EnemySpawnList.Values.Single();
		enemy.UnitTransform.parent.position = new Vector3(8f, 0f, 0f);
		return enemy;
	}

	private static Character Enemy(float x) {
		return BattleScene.Units.UnitSpawn("E01", new Vector3(x, 0f, 0f), UnitOwner.Enemy).GetComponentInChildren<Character>();
	}

	/// <summary>
	/// An ammo prefab as the player's attacks fire it: a rigidbody without gravity and a trigger on the
	/// player's ammo layer.
	/// </summary>
	private static T Ammo<T>(string name, System.Action<T> setUp = null) where T : Ammo {
		T ammo = Player.Create<T>(name, false);
		ammo.gameObject.layer = BattleScene.PLAYER_AMMO;
		ammo.gameObject.AddComponent<Rigidbody>().useGravity = false;
		BoxCollider trigger = ammo.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(0.4f, 0.4f, 1f);
		if (setUp != null) setUp(ammo);
		return Player.Prefab(ammo);
	}

	/// <summary>
	/// The hero's ranged attack fires the prefab from one unit above its feet (the "FireShot" or
	/// "FireTargetedShot" animation event); returns the flying copy.
	/// </summary>
	private static T Shoot<T>(T prefab, float power, string shot = "FireShot") where T : Ammo {
		RangedAttack attack = Hero.GetComponent<RangedAttack>();
		attack.bulletPrefabs = new GameObject[] { prefab.gameObject };
		attack.startPositions = new Vector2[] { new Vector2(0f, 1f) };
		attack.Power = power;
		Hero.SendMessage(shot);
		return Object.FindObjectsOfType<T>().Last();
	}

	/// <summary>
	/// Gives the animator a clip of three frames at 10 per second that plays once and fires the event on
	/// its second frame.
	/// </summary>
	private static void Clip(tk2dSpriteAnimator animator, string eventInfo) {
		tk2dSpriteAnimation library = animator.gameObject.AddComponent<tk2dSpriteAnimation>();
		library.AddClip(new tk2dSpriteAnimationClip("Play", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 3).SetEvent(1, eventInfo));
		animator.Library = library;
	}

	/// <summary>
	/// A meteor that lands on (x + 3, 0.5) from where it is fired and damages what is under it; its
	/// explosion clip's "TriggerNext" removes it.
	/// </summary>
	private static Meteor LandingMeteor() {
		return Ammo<Meteor>("Meteor", m => {
			BattleScene.Set(m, "touchExplode", false);
			tk2dSpriteAnimator explosion = (tk2dSpriteAnimator)BattleScene.Get(m, "explosion");
			explosion.gameObject.SetActive(false);
			Clip(explosion, "TriggerNext");
			m.targetLocation = new Vector2(3f, 0.5f);
		});
	}

	/// <summary>
	/// Gives the enemy's FSM a knocked-down state.
	/// </summary>
	private static Character Knockable(Character enemy) {
		enemy.Fsm.Fsm.AddState("Down");
		enemy.Fsm.Fsm.AddGlobalTransition(Unit.KNOCKDOWN_EVENT_NAME, "Down");
		return enemy;
	}

	[Fact]
	public void AHitTakesThePowerLessArmor_ACriticalRollKnocksDown_HeroesGetNoBuffs() {
		BattleScene.Enter();
		Player.Run(0.1f);
		Hero hero = BattleScene.Units.SummonedHero;
		Character enemy = BattleScene.Units.UnitCounter.EnemySpawnList.Values.Single();
		enemy.Fsm.Fsm.AddState("Down");
		enemy.Fsm.Fsm.AddGlobalTransition(Unit.KNOCKDOWN_EVENT_NAME, "Down");
		RangedAttack attack = hero.GetComponent<RangedAttack>();
		attack.criticalRate = 1f;
		BattleScene.Set(attack, "targets", new List<Unit> { enemy });
		BuffData slow = new BuffData { id = "Slow", value = 1f, length = 5f };
		attack.BuffDataList = new List<BuffData> { slow };
		float hp = enemy.Hp;

		hero.SendMessage("DoRangedDamage");
		Assert.Equal(hp - 28f, enemy.Hp);
		Assert.Equal("Down", enemy.Fsm.ActiveStateName);
		Assert.NotNull(enemy.GetComponent<BuffManager>());

		BuffManager.AddBuff(new BuffData { id = BuffManager.ARMOR, value = 100000f, length = 1f }, enemy);
		hero.SendMessage("DoRangedDamage");
		Assert.Equal(hp - 28f, enemy.Hp);

		RangedAttack enemyAttack = enemy.GetComponent<RangedAttack>();
		enemyAttack.BuffDataList = new List<BuffData> { slow };
		BattleScene.Set(enemyAttack, "targets", new List<Unit> { hero });
		enemy.SendMessage("DoRangedDamage");
		Assert.Null(hero.GetComponent<BuffManager>());
	}

	[Fact]
	public void ASkillHitsWithItsLevelDamageAndNoCrit_BuffsNoEnemyThroughTheHeroBuff_AndShowsItsEffect() {
		profile.SelectedSP = new List<string> { "SP11" };
		BattleScene.Enter();
		Player.Run(0.1f);
		Character enemy = Knockable(BattleScene.Units.UnitCounter.EnemySpawnList.Values.Single());
		SpecialAttackPool pool = Hero.GetComponent<SpecialAttackPool>();
		pool.SpecialAttacks[0].criticalRate = 1f;
		pool.SpecialAttacks[0].BuffDataList = new List<BuffData> { new BuffData { id = "Slow", value = 1f, length = 5f } };
		pool.SpecialAttacks[1].BuffDataList = new List<BuffData> { new BuffData { id = "Haste", value = 1f, length = 5f } };
		GameObject effect = Player.Prefab(new GameObject("Effect").transform).gameObject;
		effect.transform.position = new Vector3(1f, 2f, 0f);
		BattleScene.Set(pool, "effectPrefabs", new GameObject[] { effect });
		Hero.GetComponent<exSpriteAnimation>().GetAnimation("Special")
			.AddEvent(0.2f, "TriggerSpecialAttackEffect", 0).AddEvent(0.4f, "DoSpecialMeleeDamage", 0).AddEvent(0.6f, "DoSpecialBuff", 1);
		float hp = enemy.Hp;

		Hero.DoHeroSPAttack(0, 2);
		Assert.Equal("Special Attack", Hero.Fsm.ActiveStateName);
		Player.Run(1f);
		Assert.Equal(hp - 40f, enemy.Hp);
		Assert.NotEqual("Down", enemy.Fsm.ActiveStateName);
		Assert.Equal(1f, enemy.GetComponent<BuffManager>().GetValue("Slow"));
		Assert.Equal(0f, enemy.GetComponent<BuffManager>().GetValue("Haste"));
		GameObject shown = GameObject.Find("Effect(Clone)");
		Assert.Equal(Hero.transform.position + new Vector3(1f, 2f, 0f), shown.transform.position);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AShotHitsTheFirstEnemyOnceAndGoes_APiercingShotHitsEachOnceToItsEnd_AMissileLeavesABlastOfItsPower() {
		Character first = Field();
		Character second = Enemy(9.5f);
		// The shots also meet the stage's scenery, which has no rigidbody.
		Physics.IgnoreLayerCollision(BattleScene.PLAYER_AMMO, 0, false);
		Bullet bullet = Shoot(Ammo<Bullet>("Bullet"), 30f);
		Assert.True(Player.RunUntil(() => bullet == null, 1f));
		Assert.Equal(90f, first.Hp);
		Assert.Equal(120f, second.Hp);

		RollingBullet rolling = Shoot(Ammo<RollingBullet>("Rolling"), 20f);
		Player.Run(0.25f);
		Assert.Equal(70f, first.Hp);
		Assert.True(rolling != null);
		Player.Run(0.3f);
		Assert.True(rolling == null);
		Assert.Equal(100f, second.Hp);

		TargetedBullet targeted = Shoot(Ammo<TargetedBullet>("Targeted"), 10f, "FireTargetedShot");
		Assert.True(Player.RunUntil(() => targeted == null, 1f));
		Assert.Equal(60f, first.Hp);
		// With nothing in range a targeted shot has nothing to aim at.
		BattleScene.Set(Hero.GetComponent<RangedAttack>(), "targets", new List<Unit>());
		Hero.SendMessage("FireTargetedShot");
		Assert.Empty(Object.FindObjectsOfType<TargetedBullet>());

		Blast blast = Ammo<Blast>("Blast", b => {
			b.singleTarget = false;
			b.damageTideOut = true;
			b.distance = new Vector2(2f, 0f);
		});
		Missle missle = Shoot(Ammo<Missle>("Missle", m => m.explosion = blast.gameObject), 50f);
		Assert.True(Player.RunUntil(() => missle == null, 1f));
		// 50 from the missile and 10 of the blast's 50 leave 40 for the second.
		Player.Run(0.6f);
		Assert.True(first.IsDead);
		Assert.Equal(60f, second.Hp);
		Assert.Empty(Object.FindObjectsOfType<Blast>());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ABombFallsBelowTheFloorAndExplodes_ADropMissileHitsAndLeavesItsBlast_AMeteorHitsWhatItLandsOn_AFissionBombDropsMeteors() {
		Character enemy = Field();
		Bomb bomb = Shoot(Ammo<Bomb>("Bomb", b => {
			b.GetComponent<Rigidbody>().useGravity = true;
			b.initialVelocity = new Vector2(1f, 0f);
			b.explosionPrefab = Player.Prefab(new GameObject("BombExplosion").transform).gameObject;
		}), 10f);
		Assert.True(Player.RunUntil(() => bomb == null, 1f));
		Assert.True(GameObject.Find("BombExplosion(Clone)").transform.position.y < 0f);
		Assert.Equal(120f, enemy.Hp);

		Blast blast = Ammo<Blast>("Blast", b => b.distance = Vector2.zero);
		DropMissle drop = Shoot(Ammo<DropMissle>("Drop", d => {
			d.explosion = blast.gameObject;
			d.targetLocation = new Vector2(4f, 0f);
		}), 15f);
		Assert.True(Player.RunUntil(() => drop == null, 1.1f));
		Player.Run(0.6f);
		Assert.Equal(90f, enemy.Hp);
		// One dropped straight down keeps its upright tilt.
		drop = Shoot(Ammo<DropMissle>("Straight", d => {
			d.explosion = blast.gameObject;
			d.targetLocation = Vector2.zero;
		}), 0f);
		Player.Run(0.5f);
		Assert.Equal(0f, drop.transform.eulerAngles.z);
		Assert.True(Player.RunUntil(() => drop == null, 0.6f));

		Meteor meteor = Shoot(LandingMeteor(), 20f);
		Player.Run(0.9f);
		Assert.Equal(90f, enemy.Hp);
		Player.Run(0.2f);
		Assert.Equal(70f, enemy.Hp);
		Assert.True(Player.RunUntil(() => meteor == null, 0.3f));

		FissionBomb fission = Shoot(Ammo<FissionBomb>("Fission", f => {
			BattleScene.Set(f, "dropCount", 2);
			BattleScene.Set(f, "bullets", LandingMeteor().gameObject);
			Clip((tk2dSpriteAnimator)BattleScene.Get(f, "spriteAnimation"), "TriggerNext");
			tk2dSpriteAnimator side = (tk2dSpriteAnimator)BattleScene.Get(f, "sideAnimation");
			tk2dTweenAlpha fade = side.gameObject.AddComponent<tk2dTweenAlpha>();
			fade.enabled = false;
			fade.eventReceiver = f.gameObject;
			fade.callWhenFinished = "FinishFadeOut";
		}), 5f);
		Player.Run(0.2f);
		Assert.Single(Object.FindObjectsOfType<Meteor>());
		Player.Run(0.3f);
		Assert.Equal(new float[] { 5f, 5f }, Object.FindObjectsOfType<Meteor>().Select(m => m.AttackPower));
		Assert.True(Player.RunUntil(() => fission == null, 3f));
		Assert.Empty(Object.FindObjectsOfType<Meteor>());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AnEnemySummonerAtItsMarkerCallsItsReinforcementsAtItsPlace_AndTheKillTargetGrows() {
		const int MARKER = 14, TRACKER = 15;
		BattleScene.Enter();
		BattleScene.Units.StopWaveResolver();
		Physics.IgnoreLayerCollision(MARKER, TRACKER, false);
		GameObject unit = System.Array.Find(BattleScene.Units.unitPrefabs, p => p.name == "E03").transform.Find("unit").gameObject;
		BoxCollider reach = BattleScene.Child<BoxCollider>(unit.transform.Find("Colliders").gameObject, "MarkerTracker");
		reach.gameObject.layer = TRACKER;
		reach.isTrigger = true;
		SummoningSpell spell = unit.AddComponent<SummoningSpell>();
		BattleScene.Set(spell, "markerTracker", reach.gameObject.AddComponent<PhysicsEventDispatcher>());
		BattleScene.Set(spell, "markerId", 2);
		BattleScene.Set(spell, "summonKeys", new List<string> { "E01", "E02" });
		Marker marker = BattleScene.Child<Marker>(new GameObject("Markers"), "Marker");
		BattleScene.Set(marker, "id", 2);
		marker.gameObject.layer = MARKER;
		marker.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		marker.gameObject.AddComponent<BoxCollider>();
		marker.transform.position = new Vector3(12f, 0f, 0f);

		Character summoner = BattleScene.Units.UnitSpawn("E03", new Vector3(14f, 0f, 0f), UnitOwner.Enemy).GetComponentInChildren<Character>();
		spell = summoner.GetComponent<SummoningSpell>();
		Player.Run(0.1f);
		Assert.False(spell.ReachedMarker);
		summoner.UnitTransform.parent.position = new Vector3(12.5f, 0f, 0f);
		Player.Run(0.1f);
		Assert.True(spell.ReachedMarker);
		int total = (int)BattleScene.Get(BattleScene.Units.ProgressBar, "stageEnemies");
		int enemies = BattleScene.Units.UnitCounter.EnemySpawnList.Count;

		summoner.SendMessage("Summon");
		summoner.UnitTransform.parent.position = new Vector3(13f, 0f, 0f);
		Player.Run(0.35f);
		Assert.Equal(enemies + 1, BattleScene.Units.UnitCounter.EnemySpawnList.Count);
		Player.Run(0.3f);
		List<Character> called = BattleScene.Units.UnitCounter.EnemySpawnList.Values.Skip(enemies).ToList();
		Assert.Equal(new string[] { "E01", "E02" }, called.Select(c => c.SummonKey));
		Assert.All(called, c => Assert.Equal(12.5f, c.UnitTransform.parent.position.x));
		Assert.Equal(total + 2, (int)BattleScene.Get(BattleScene.Units.ProgressBar, "stageEnemies"));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void MindControlTurnsAWeakEnemyIntoAPoolUnit_RefundsItsMP_AndKeepsTheSkillLockedUntilThatUnitDies() {
		profile.SelectedSP = new List<string> { "SP13" };
		profile.SPLevel["SP13"] = Manager.SpConfig.GetSpecificLevel("SP13", 1);
		Character enemy = Field();
		UnitManager units = BattleScene.Units;
		units.unitPrefabs = units.unitPrefabs.Concat(new string[] { "G01", "G02" }.Select(key => BattleScene.UnitPrefab<Character>(key, UnitType.PlayerUnit, 4f))).ToArray();
		// The battle state's controls, the skill button set up from the selected skill.
		SkillButton button = GameObject.Find("Skill0").GetComponent<SkillButton>();
		HeroControl control = (HeroControl)System.Array.Find(BattleScene.GameCore.GetComponent<PlayMakerFSM>().Fsm.ActiveState.Actions, a => a is HeroControl);

		MindControlSpell spell = Ammo<MindControlSpell>("MindControl", m => {
			tk2dAnimatedSprite clip = (tk2dAnimatedSprite)BattleScene.Get(m, "defaultAnimation");
			clip.anim = clip.gameObject.AddComponent<tk2dSpriteAnimation>();
			clip.anim.AddClip(new tk2dSpriteAnimationClip("Cast", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 4).SetEvent(2, "DoDamage"));
		});
		SpecialAttack special = Hero.GetComponent<SpecialAttackPool>().SpecialAttacks[0];
		BattleScene.Set(special, "bulletPrefabs", new GameObject[] { spell.gameObject });
		BattleScene.Set(special, "startPositions", new Vector3[] { new Vector3(3f, 1f, 0f) });
		Hero.Fsm.enabled = true;
		Hero.GetComponent<exSpriteAnimation>().GetAnimation("Special").AddEvent(0.1f, "FireSpecialShot", 0);
		enemy.Hp = 25f;
		BattleScene.GameCore.GetComponent<MPGenerator>().enabled = false;
		MPGenerator.PlayerMP = 0f;

		control.StartSPAttack(0);
		Assert.True(button.isLock);
		Player.Run(1f);
		Assert.True(enemy.IsDead);
		Character ally = units.UnitCounter.PlayerSpawnList.Values.Single();
		Assert.Contains(ally.SummonKey, new string[] { "G01", "G02" });
		Assert.Equal(180f, ally.MaxHp);
		Assert.Equal(8f, ally.UnitTransform.parent.position.x);
		Assert.Equal(float.Parse(Manager.ArmyUnitConfig.GetDefinitionByInternalKey(ally.SummonKey).GetAttributeValue("requireMP")), MPGenerator.PlayerMP);
		Player.Run(15f);
		Assert.True(button.isLock);

		ally.DealDamage(1000f);
		Player.Run(0.1f);
		Assert.False(button.isLock);

		// Two too strong to turn, out of the hero's reach: one steps out and back in while the spell
		// is cast, and each still takes half of the 200.
		Character a = Enemy(11f), b = Enemy(11f);
		BattleScene.Set(special, "startPositions", new Vector3[] { new Vector3(6f, 1f, 0f) });
		control.StartSPAttack(0);
		Player.Run(0.2f);
		a.UnitTransform.parent.position = new Vector3(20f, 0f, 0f);
		Player.Run(0.05f);
		a.UnitTransform.parent.position = new Vector3(11f, 0f, 0f);
		Player.Run(1f);
		Assert.Equal(new float[] { 20f, 20f }, new float[] { a.Hp, b.Hp });
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ABurningZoneHitsOnEachDamageFrame_AToxicGasHitsOverItsLife_ATideSpendsItsPoolOnWhatItMeets_AndEachGoes() {
		Character first = Field();
		Character second = Enemy(9.5f);
		Combustion fire = Shoot(Ammo<Combustion>("Fire", c => {
			c.distance = Vector2.zero;
			c.GetComponent<BoxCollider>().size = new Vector3(8f, 2f, 1f);
			tk2dAnimatedSprite clip = c.gameObject.AddComponent<tk2dAnimatedSprite>();
			clip.anim = c.gameObject.AddComponent<tk2dSpriteAnimation>();
			clip.anim.AddClip(new tk2dSpriteAnimationClip("Burn", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 4).SetEvent(1, "DoDamage").SetEvent(3, "DoDamage"));
		}), 5f);
		Assert.True(Player.RunUntil(() => fire == null, 1f));
		Assert.Equal(110f, first.Hp);
		Assert.Equal(120f, second.Hp);

		ToxicGas gas = Ammo<ToxicGas>("Gas", g => {
			BoxCollider cloud = g.GetComponent<BoxCollider>();
			cloud.size = new Vector3(8f, 2f, 1f);
			cloud.enabled = false;
			BattleScene.Set(g, "bulletLifeTime", 1f);
			tk2dSpriteAnimator puff = (tk2dSpriteAnimator)BattleScene.Get(g, "gas");
			puff.gameObject.AddComponent<tk2dSprite>();
			Clip(puff, "TriggerNext");
			puff.Library.clips[0].wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
		});
		ToxicBomb bomb = Shoot(Ammo<ToxicBomb>("Toxic", b => {
			BattleScene.Set(b, "bullet", gas.gameObject);
			BattleScene.Set(b, "targetDistance", new Vector3[] { new Vector3(1f, 0f, 0f) });
		}), 2f);
		Player.Run(1.2f);
		Assert.True(bomb == null);
		Assert.Equal(110f, first.Hp);
		Player.Run(2f);
		Assert.Empty(Object.FindObjectsOfType<ToxicGas>());
		Assert.InRange(first.Hp, 96f, 104f);
		Assert.Equal(0f, first.Hp % 2f);
		// A cloud with no way to go grows, lives and goes where it is.
		Shoot(Ammo<ToxicBomb>("Toxic", b => {
			BattleScene.Set(b, "bullet", gas.gameObject);
			BattleScene.Set(b, "targetDistance", new Vector3[] { Vector3.zero });
		}), 2f);
		Player.Run(3.2f);
		Assert.Empty(Object.FindObjectsOfType<ToxicGas>());

		float left = second.Hp - (150f - first.Hp);
		Tide tide = Shoot(Ammo<Tide>("Tide", t => t.distance = new Vector2(10f, 0f)), 150f);
		Assert.True(Player.RunUntil(() => tide == null, 1.2f));
		Assert.True(first.IsDead);
		Assert.Equal(left, second.Hp);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AFissionBulletSplitsIntoShotsOfItsPower_ABlowoutShootsPiercingShotsAtWhatItHoldsUntilItShrinksAway() {
		Character enemy = Field();
		FissionBullet fission = Shoot(Ammo<FissionBullet>("Fission", f => {
			f.bullets = new GameObject[] { Ammo<Bullet>("Bullet").gameObject, Ammo<Bullet>("Bullet").gameObject };
			f.bulletPositions = new Vector2[] { new Vector2(0f, 0.5f), new Vector2(0f, -0.5f) };
		}), 10f);
		Player.Run(0.1f);
		fission.SendMessage("Fission");
		Player.Run(0.5f);
		Assert.Equal(100f, enemy.Hp);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());

		Physics.IgnoreLayerCollision(BattleScene.PLAYER_AMMO, 0, false);
		Blowout blowout = Shoot(Ammo<Blowout>("Blowout", b => {
			b.distance = new Vector2(1f, 0f);
			b.GetComponent<BoxCollider>().size = new Vector3(8f, 2f, 1f);
			BattleScene.Set(b, "bulletLifeTime", 1f);
			BattleScene.Set(b, "shootingFreq", 0.4f);
			BattleScene.Set(b, "childBullet", Ammo<RollingBullet>("Rolling").gameObject);
		}), 5f);
		Assert.True(Player.RunUntil(() => blowout == null, 3f));
		Player.Run(0.6f);
		// Shots at 0.4, 0.8 and 1.2 s after it stops, while it lives and shrinks.
		Assert.Equal(100f - 3 * 5f, enemy.Hp);
		Assert.Empty(Object.FindObjectsOfType<RollingBullet>());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AnIceFenceHitsWhatItHoldsOnceItCharges_ALoopingFirePushesBackWhatItHoldsAtTheSkillsChance_AndEachGoes() {
		profile.SelectedSP = new List<string> { "SP12" };
		Character first = Knockable(Field());
		Character second = Knockable(Enemy(12f));
		Character gone = Enemy(8f);
		GameObject arc = Player.Prefab(new GameObject("Arc").AddComponent<exSpriteAnimation>()).gameObject;
		IceFence fence = Shoot(Ammo<IceFence>("Fence", f => {
			BoxCollider zone = f.GetComponent<BoxCollider>();
			zone.center = new Vector3(3f, 0f, 0f);
			zone.size = new Vector3(2f, 2f, 1f);
			exSpriteAnimation ice = f.gameObject.AddComponent<exSpriteAnimation>();
			ice.AddAnimation("Appear", 0.4f, WrapMode.Once, 4).AddEvent(0.4f, "Charge");
			ice.AddAnimation("Charge", 0.4f, WrapMode.Once, 4).AddEvent(0.2f, "DoIceDamage").AddEvent(0.4f, "Explode");
			ice.AddAnimation("Explode", 0.2f, WrapMode.Once).AddEvent(0.2f, "SelfDestroy");
			f.iceAnimations = new exSpriteAnimation[] { ice };
			f.electricArcPrefabs = new GameObject[] { arc };
			Transform anchor = new GameObject("Anchor").transform;
			anchor.parent = f.transform;
			f.electricArcTransforms = new Transform[] { anchor };
			f.hitEffects = new GameObject[] { Player.Prefab(new GameObject("Hit").transform).gameObject };
		}), 25f);
		Assert.True(Player.RunUntil(() => GameObject.Find("Arc(Clone)") != null, 0.5f));
		Assert.Equal(fence.electricArcTransforms[0], GameObject.Find("Arc(Clone)").transform.parent);
		Assert.Equal(120f, first.Hp);
		// A unit it holds is removed before the hit; the engine tells no exit for it.
		Object.Destroy(gone.UnitTransform.parent.gameObject);
		Assert.True(Player.RunUntil(() => fence == null, 0.7f));
		Assert.Equal(95f, first.Hp);
		Assert.Equal(120f, second.Hp);
		Assert.Null(GameObject.Find("Arc(Clone)"));
		Assert.Single(Player.AllObjects(), go => go.name == "Hit(Clone)");
		Assert.InRange(GameObject.Find("Hit(Clone)").transform.position.y, 0.5f, 1.5f);

		// Out of the hero's reach; 20 Hp is below the skill's 30, so the push flies it off.
		first.UnitTransform.parent.position = new Vector3(10f, 0f, 0f);
		first.Hp = 20f;
		LoopCombustion fire = Ammo<LoopCombustion>("Fire", c => {
			c.distance = Vector2.zero;
			c.GetComponent<BoxCollider>().size = new Vector3(8f, 2f, 1f);
			c.repulseEnemy = true;
			c.loopTime = 2;
			c.loopAnimationClipName = "Loop";
			c.endAnimationClipName = "End";
			tk2dAnimatedSprite clip = c.gameObject.AddComponent<tk2dAnimatedSprite>();
			clip.anim = c.gameObject.AddComponent<tk2dSpriteAnimation>();
			clip.anim.AddClip(new tk2dSpriteAnimationClip("Start", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 2));
			clip.anim.AddClip(new tk2dSpriteAnimationClip("Loop", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 3).SetEvent(1, "DoDamage"));
			clip.anim.AddClip(new tk2dSpriteAnimationClip("End", 10f, tk2dSpriteAnimationClip.WrapMode.Once, 2));
		});
		SpecialAttack special = Hero.GetComponent<SpecialAttackPool>().SpecialAttacks[0];
		BattleScene.Set(special, "bulletPrefabs", new GameObject[] { fire.gameObject });
		BattleScene.Set(special, "startPositions", new Vector3[] { new Vector3(6f, 1f, 0f) });
		Hero.Fsm.enabled = true;
		Hero.GetComponent<exSpriteAnimation>().GetAnimation("Special").AddEvent(0.1f, "FireSpecialShot", 0);
		Hero.DoHeroSPAttack(0, 1);
		Player.Run(0.2f);
		fire = Object.FindObjectsOfType<LoopCombustion>().Single();
		Player.Run(0.5f);
		Assert.Equal("Down", second.Fsm.ActiveStateName);
		Assert.True(first.UnitTransform.parent.position.y > 0f);
		// Start, two loops and the end: 0.2 + 0.6 + 0.2 s.
		Assert.True(fire != null);
		Assert.True(Player.RunUntil(() => fire == null, 0.6f));
		Player.Run(1f);
		Assert.Equal("Death", first.Fsm.ActiveStateName);
		Assert.Equal(20f, first.Hp);
		Assert.Equal(120f, second.Hp);
		Assert.Empty(Player.Exceptions);
	}
}
