/*
 * Opens a pause popup and pauses the level from OnClick, from Escape when no popup is open and no
 * tutorial is active, or when the application goes to the background. PauseResponse handles every
 * popup response. While the level reports itself paused, it calls PauseInGame again and reports to
 * pauseButtonHandler: false on Cancel, true otherwise.
 */
using UnityEngine;
using System.Collections;
using System;

public class PauseButton : MonoBehaviour
{
	public delegate void PauseButtonHandler(bool isPaused);
	
	public PauseButtonHandler pauseButtonHandler;
	
	[SerializeField]
	private UISprite pauseImage;

    private LevelManager levelManager;
    private PlayMakerFSM gameCoreFsm;
	
	public void Start()
    {
        levelManager = GameObject.Find("GameCore").GetComponent<LevelManager>();
        gameCoreFsm = levelManager.GetComponent<PlayMakerFSM>();
    }
    
    void Update()
    {
		if(Manager.UserProfileManager.ActiveTutorial)
		{
			return;
		}
		
        if (!Manager.PopupManager.IsShowing && Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnClick();
        }
    }

    public void OnClick()
    {
		Localization loc = Localization.instance;
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", loc.Get("txt_CPause"));
		string pauseId = ((int)PopupType.Pause).ToString();
		// The definition's key is the numeric value of PopupType.Pause written as text, and its
		// only attribute is the localised title.
		Definition pauseDef = new Definition(pauseId);
        pauseDef.AttributeMap = attributes;


		Manager.PopupManager.ShowPopup(PauseResponse, pauseDef);
		// The popup opens even if the level is already paused; pausing and the handler call happen
		// only when it is not.
		if(!levelManager.isGamePaused())
		{
			levelManager.PauseInGame();
			
			if(this.pauseButtonHandler != null)
			{
				this.pauseButtonHandler(true);
			}
		}
    }

	private void PauseResponse(PopupResponse response)
	{
		switch(response)
		{
			case PopupResponse.Confirm :
			case PopupResponse.Cancel :
			case PopupResponse.Close :
				if(levelManager.isGamePaused())
				{
					levelManager.PauseInGame();
                    
					if (response == PopupResponse.Cancel && this.pauseButtonHandler != null) // if response is cancel, hide tutorial
					{
						this.pauseButtonHandler(false);	
					}
					else if(this.pauseButtonHandler != null) // Hide and resume game action
					{
						this.pauseButtonHandler(true);	
					}
				}
				break;
		}
	}
	
	void OnApplicationPause(bool pause)
    {
		// trigger when home key was pressed
		if(pause)
		{
			// This runs only when going to the background while the level is not paused and no
			// popup is open, so a second popup is not stacked.
			if(levelManager == null || (levelManager != null && !levelManager.isGamePaused()))
			{
				if(!Manager.PopupManager.IsShowing)
				{
                    try
                    {
					    // Show pause popup
					    Localization loc = Localization.instance;
					    Hashtable attributes = new Hashtable();
					    attributes.Add("Title", loc.Get("txt_CPause"));
					    string pauseId = ((int)PopupType.Pause).ToString();
					    Definition pauseDef = new Definition(pauseId);
					    pauseDef.AttributeMap = attributes;
					    Manager.PopupManager.ShowPopup(PauseResponse, pauseDef);
					    
					    // Pause Game
					    levelManager.PauseInGame();
                    }
                    catch (Exception e)
                    {
                        // Any exception while showing the popup or pausing is logged by its
                        // message and otherwise swallowed.
                        Debug.Log(e.Message);
                    }
				}
			}
		}
    }
}
