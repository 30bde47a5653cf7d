using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// A hero movement button under "MovementControl"; HeroControl binds itself here. (Its press handling
/// belongs to the battle controls.)
/// </summary>
public class HeroControlButton : MonoBehaviour {
	private HeroControl heroController;

	public HeroControl HeroController {
		set { heroController = value; }
	}
}
