/*
 * Plays an opening text crawl. Awake saves the panel's start height, hooks the touch area to
 * EndOpening and starts StartScroll, which after two seconds calls ScrollPanel repeatedly until
 * the text has scrolled its own height. Touching the area marks the opening as watched, saves the
 * profile and loads the profile scene.
 */
using System.Collections;
using UnityEngine;

public class OpeningEventListener : MonoBehaviour
{
	private bool isPaused = false;
	private bool canSkip = false;
	
	private int currentIndex = 1;
	
	[SerializeField]
	private float scrollDuration = 8f;
	
	[SerializeField]
	private float updateScrollFrequency = 0.02f;
	
	[SerializeField]
	private TweenAlpha alphaBG;

	[SerializeField]
	private UIPanel clippingPanel;

	[SerializeField]
	private UIDraggablePanel draggablePanel;
	
	[SerializeField]
	private UIDragPanelContents dragArea;
	
	[SerializeField]
	private UIButtonEventDispatcher touchArea;
	
	[SerializeField]
	private UISysFontLabel openingText;
	
	private float startPosition;
	
	private float moveDistance;
	
	private TweenAlpha tweenAlpha;

	void Awake()
	{
		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
		moveDistance = 0;
		currentIndex = 1;
		startPosition = draggablePanel.transform.localPosition.y;
		touchArea.ClickHandler += this.EndOpening;
		StartCoroutine(StartScroll());
	}
	public IEnumerator StartScroll()
    {
        yield return new WaitForSeconds(2f);
		InvokeRepeating("ScrollPanel", this.updateScrollFrequency, this.updateScrollFrequency);
		alphaBG.enabled = true;
		touchArea.collider.enabled = true;
    }

	void OnEnable()
	{
	}

	public void EndScroll(){
		CancelInvoke("ScrollPanel");
		touchArea.collider.enabled = true;
	}

	public void ScrollPanel(){
		// Each step moves a fixed share of the clip height. Example: a height of 960, duration 8
		// and frequency 0.02 give 400 steps of 2.4, one clip height in about 8 seconds. Scrolling
		// ends once the distance travelled or the panel's rise passes the text's height.
		float scroll = clippingPanel.clipRange.w / (scrollDuration / updateScrollFrequency);
		draggablePanel.MoveRelative(new Vector3(0, scroll, 0));
		moveDistance += scroll;
		if(moveDistance > openingText.transform.localScale.y || draggablePanel.gameObject.transform.localPosition.y > startPosition + openingText.transform.localScale.y){
			EndScroll();
		}else if (draggablePanel.gameObject.transform.localPosition.y > 0) {
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			PopupManager popupMgr = Manager.PopupManager;
			if (popupMgr.IsShowing)
			{
				popupMgr.HideLastPopup();
				return;
			}
		}
	}

	public void EnableSkip()
	{
		canSkip = true;
	}
	
	public void DisableSkip()
	{
		canSkip = false;
	}

	public void JumpToNextText()
	{
		// Steps to the next numbered key, so index 2 gives "txt_OpeningText02"; a value equal to
		// its key counts as missing and stops the repeating call.
		++currentIndex;
		string key = "txt_OpeningText" + currentIndex.ToString("00");
		string value = Localization.instance.Get(key);
		Debug.Log(Time.realtimeSinceStartup + ":" + Localization.instance.currentLanguage + ":" + currentIndex + " " + key + " " + value);
		if (value != key)
		{
			openingText.Text = value;
		} else {
			CancelInvoke("JumpToNextText");
			return;
		}
	}

	public void EndOpening(GameObject sender)
	{
		Manager.UserProfileManager.isWatchedOpening = true;
		Manager.UserProfileManager.GetSelectedProfile ().SaveUserProfile ();
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UserProfile);
	}

	public void SkipAnimation()
	{
		if (canSkip)
		{
			isPaused = true;
		}
	}
}
