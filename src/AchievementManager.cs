using UnityEngine;

public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Called after a won stage; the achievement configuration holds no map achievements yet, so there
	/// is nothing to award.
	/// </summary>
	public void ProcessMapAchievemnt() {
	}
}
