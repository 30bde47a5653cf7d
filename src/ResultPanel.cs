/*
 * Fills the end-of-level result panel. Start finds the LevelManager and ItemManager on the
 * GameCore object and reads the current stage's award value. SetupResult then picks the title
 * sprite and fills or hides the award, collected and total rows, depending on whether the player
 * won, lost or neither.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour {

	
	public UISprite resultTitle;
	
	public UISprite award;
	public UISprite awardGoldIcon;
	
	public UISprite collected;
	public UISprite collectedGoldIcon;
	
	public GameObject result;
	public UILabel[] resultInfo;

	
	
	
	private UserProfile userProfile;
	private LevelManager levelMgr;
	private ItemManager itemMgr;
	
	private string awardValue;
	
	// Use this for initialization
	void Start () {
		levelMgr = GameObject.Find("GameCore").GetComponent<LevelManager>();
		itemMgr = GameObject.Find("GameCore").GetComponent<ItemManager>();
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		Definition def = Manager.LevelConfig.GetLevelSetting(userProfile.CurrentDungeon, userProfile.CurrentStage);
		awardValue = (string)def.AttributeMap["award"];
	}
	
	public void SetupResult () {

		if(levelMgr.playerWinLose == PlayerWinLose.Win){
			
			resultTitle.spriteName = "result_title_victory";
			
			resultInfo[0].text = awardValue;
			resultInfo[1].text = itemMgr.CollectedCoin.ToString();
			// The total is the award plus the collected coins, so an award of 100 and 25 coins
			// gives 125. int.Parse throws if the award text is not a whole number.
			resultInfo[2].text = (int.Parse(resultInfo[0].text) + int.Parse(resultInfo[1].text)).ToString();
			
			
		}
		else if(levelMgr.playerWinLose == PlayerWinLose.Lose){
			
			award.enabled = false;
			awardGoldIcon.enabled = false;
			resultInfo[0].enabled = false;
			
			resultInfo[1].text = itemMgr.CollectedCoin.ToString();
			resultInfo[2].text = "0";
			
			Vector3 pos = result.transform.localPosition;
			// On a loss, the award row is hidden and the result block is raised by 60 units.
			pos.y += 60;
			result.transform.localPosition = pos;
			
			resultTitle.spriteName = "result_title_fail";
		}
		else{
			resultInfo[0].enabled = false;
			award.enabled = false;
			awardGoldIcon.enabled = false;
			collected.enabled = false;
			collectedGoldIcon.enabled = false;
			resultInfo[1].enabled = false;
			resultInfo[2].enabled = false;
			
			resultTitle.spriteName = "result_title_fail";
		}
		
		
		resultTitle.MakePixelPerfect();
		
	}

}
