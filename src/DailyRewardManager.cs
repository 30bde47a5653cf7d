using UnityEngine;

public class DailyRewardManager : MonoBehaviour {
}
