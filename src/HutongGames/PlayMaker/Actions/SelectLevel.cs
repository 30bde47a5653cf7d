/*
 * Provides a level picker drawn with Unity's immediate-mode GUI. OnEnter reads the level count
 * from the level configuration and resets the page and the pending choice. OnGUI2 draws a
 * show/hide toggle, status labels and one button per level, and saves the selected profile when a
 * level is tapped.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class SelectLevel : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(LevelConfiguration))]
		[Tooltip("Level Configuration")]		
		public FsmOwnerDefault levelConfigObject;
		
		[RequiredField]
		[CheckForComponent(typeof(UserProfileManager))]
		[Tooltip("UserProfileManager")]		
		public FsmOwnerDefault userProfileMgrObject;
		
		public FsmEvent sendEvent;
		
		
		public bool showLevels;
		
		
		private UserProfileManager userProfileMgr;
		
		
		
		private int currentDungeon;
		private int totalLevel;
		
		
		private int lastTouchLevel;
		

		public override void Reset()
		{
			sendEvent = null;
			
			
			currentDungeon = 0;
			totalLevel = 0;
			showLevels = false;
		}
		
		public override void OnEnter()
		{
			LevelConfiguration levelCfg = Manager.LevelConfig;
			totalLevel = levelCfg.DefParser.GetTotalChildren();
			
			userProfileMgr = Manager.UserProfileManager;
			currentDungeon = 0;
			
			// -1 means no level has been tapped yet, so no confirmation label is drawn.
			lastTouchLevel = -1;
			
			
			showLevels = false;
		}

		
		private void OnGUI2()
		{

			
			string label;
			if (!showLevels)
			{
				label = "Shows Levels";
			}
			else
			{
				label = "Hide Levels";
			}
			
			if (GUI.Button(new Rect((Screen.width / 2) + 10, 10, 150, 30), label))
			{
				showLevels = !showLevels;
			}
			
			if (!showLevels)
			{
				return;
			}
			
			
			Vector2 guiStartPos = new Vector2((Screen.width / 2) - 225, 50);
			
			GUI.Label(new Rect(110, 10, 200, 20), "Dungeon :" + (currentDungeon+1));
			
			if(userProfileMgr != null && userProfileMgr.GetSelectedHero() != null){
				GUI.Label(new Rect(Screen.width - 150, 10, 200, 20), "Selected Hero:" + userProfileMgr.GetSelectedHero());
			}
			

			if(lastTouchLevel != -1)
				GUI.Label(new Rect(10, 30, 200, 20), "Confirm to level " + lastTouchLevel + "?\ntap again to confirm");
			
			// Levels shown start at currentDungeon*10. For example, with 25 levels and dungeon 1,
			// curTotal is 15 and the buttons read Lv 11 to Lv 25.
			int curTotal = totalLevel - (currentDungeon*10);
			
			for (int i = 0; i < curTotal; ++i)
			{
				int level = (currentDungeon * 10) + i + 1;
				// Each button is 40 pixels square on a 45-pixel grid, ten to a row. For example, i
				// = 12 lands in column 2, row 1.
				if (GUI.Button(
					new Rect(guiStartPos.x + 45*(i%10), guiStartPos.y + 45*(i/10), 40, 40),
					"Lv "+level))
				{
					LoadNextDungeon(level);
					
					// LoadNextDungeon runs on every tap. A tap on a new level records it for the
					// confirmation label, while a repeat tap on the same level runs
					// LoadNextDungeon a second time.
					if(lastTouchLevel != level)
					{
						lastTouchLevel = level;
					}
					else if(lastTouchLevel == level)
					{	
						LoadNextDungeon(level);
					}
				}
			}
		} 
				
		private void LoadNextDungeon(int nextDungeon)
		{
			userProfileMgr.GetSelectedProfile().SaveUserProfile();
		}
	}
}
