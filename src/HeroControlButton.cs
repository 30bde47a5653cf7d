using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// A hero movement button under "MovementControl"; HeroControl binds itself here. Holding it moves
/// the hero in its direction, releasing it stops the hero.
/// </summary>
public class HeroControlButton : MonoBehaviour {
	public Character.Direction direction;

	private HeroControl heroController;

	public HeroControl HeroController {
		set { heroController = value; }
	}

	void OnPress(bool isPressed) {
		if (enabled && heroController != null) {
			heroController.HeroMoveDirection = isPressed ? direction : Character.Direction.None;
			heroController.Move();
		}
	}
}
