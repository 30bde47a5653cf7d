using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests {
	public CombatTests() {
		Boot.Start();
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
}
