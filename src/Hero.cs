using System.Collections.Generic;

/// <summary>
/// The player's hero: its skills and the HUD life bar it keeps up to date.
/// </summary>
public class Hero : Character {
	public delegate void UpdateHeroHPDelegate(float fraction, bool lifeRegen);

	public UpdateHeroHPDelegate updateHPDelegate;

	public string HeroKey {
		get { return SummonKey; }
	}

	/// <summary>
	/// The selected skills' definitions, in slot order.
	/// </summary>
	public List<Definition> SpDef { get; set; }

	protected override void HpChanged() {
		if (updateHPDelegate != null && MaxHp > 0f) {
			updateHPDelegate(Hp / MaxHp, false);
		}
	}
}
