using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's hero: its skills and the HUD life bar it keeps up to date.
/// </summary>
public class Hero : Character {
	public delegate void UpdateHeroHPDelegate(float fraction, bool lifeRegen);

	public const string SPECIAL_ATTACK_EVENT_NAME = "Hero/SPECIAL_ATTACK";

	public UpdateHeroHPDelegate updateHPDelegate;

	public string HeroKey {
		get { return SummonKey; }
	}

	/// <summary>
	/// The selected skills' definitions, in slot order.
	/// </summary>
	public List<Definition> SpDef { get; set; }

	/// <summary>
	/// Sets up the hero's SpecialAttackPool for the skill at its level and sends the hero's FSM to
	/// "Special Attack": special attack i gets the level's damage under KEY_ATTACK_DAMAGE[i], and every
	/// one the skill's attributes as its SpecialKeyConfig.
	/// </summary>
	public GameObject DoHeroSPAttack(int spIndex, int level) {
		Definition def = SpDef[spIndex];
		SpecialAttackPool pool = GetComponent<SpecialAttackPool>();
		pool.pendingSpecialAttack = int.Parse(def.GetAttributeValue(SpecialAttackPool.SP_INDEX));
		Dictionary<string, string> keyConfig = new Dictionary<string, string>();
		foreach (DictionaryEntry entry in def.AttributeMap) {
			keyConfig[(string)entry.Key] = (string)entry.Value;
		}
		ObjectLevelDefinition row = Manager.SpConfig.GetSpecificLevel(def.Key, level);
		for (int i = 0; i < pool.SpecialAttacks.Length; i++) {
			pool.SpecialAttacks[i].SpecialKeyConfig = keyConfig;
			if (i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length && row.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i])) {
				pool.SpecialAttacks[i].Power = float.Parse(row.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]));
			}
		}
		fsm.SendEvent(SPECIAL_ATTACK_EVENT_NAME);
		return gameObject;
	}

	/// <summary>
	/// Walks the way the player holds it, staying in the map.
	/// </summary>
	void Update() {
		if (MoveDirection != Direction.None && !IsDead) {
			Vector3 position = unitTransform.parent.position;
			position.x += (MoveDirection == Direction.Right ? MoveSpeed : -MoveSpeed) * Time.deltaTime;
			unitTransform.parent.position = EnvManager.BoundVectorInMap(position, -1f, 0f);
		}
	}

	protected override void HpChanged() {
		if (updateHPDelegate != null && MaxHp > 0f) {
			updateHPDelegate(Hp / MaxHp, false);
		}
	}
}
