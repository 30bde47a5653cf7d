using UnityEngine;
using System.Collections;

/// <summary>
/// Scrolls the ending text upward on its own after scrollDelay; the first next press jumps to the
/// end and the second loads map selection.
/// </summary>
public class EndingPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel endingMessage;
	
	[SerializeField]
	private GameObject[] heroSprite;
	
	[SerializeField] 
	private UIPanel clippingPanel; // Panel that define how wide & tall the highlight region in UI area
	
	[SerializeField]
	private UIDraggablePanel draggablePanel; // Panel that the content of dragging that will beside to "dragArea"
	
	[SerializeField]
	private UIDragPanelContents dragArea; // Panel that user can only drag the UI via this panel and can't touch other UI
	
    [SerializeField]
    private UIButtonEventDispatcher nextButton;
    
    [SerializeField]
    private UIButtonEventDispatcher nextButtonIcon;

    /// <summary>
    /// 0 while scrolling, 1 once the scroll has finished or been skipped, and 2 means leave the
    /// scene.
    /// </summary>
    private int touchCount;
	private int scrollCount;
	
	// seconds need to delay for start auto scroll
	[SerializeField]
	private float scrollDelay = 2f;
	
	// second need to spend from the start until the end of message
	// this mean a time that scroll from first to last 2/3 of the highlight area (from top to middle)
	[SerializeField]
	private float scrollDuration = 8f;
	
	// a second that contol each times scrool delta
	[SerializeField]
	private float updateScrollFrequency = 0.02f;
	
	public void Start()
	{
        dragArea.collider.enabled = false;
        nextButton.gameObject.SetActive(false);
        StartCoroutine(StartScroll());
		touchCount = 0;
	}
	
	public void OnEnable()
    {
        if (nextButton != null)
        {
            nextButton.ReleaseHandler += OnNextButtonClicked;
        }
        if (nextButtonIcon != null)
        {
            nextButtonIcon.collider.enabled = false;
            nextButtonIcon.ReleaseHandler += OnNextButtonClicked;
        }
    }
	
	public void OnNextButtonClicked(GameObject sender)
	{
		++touchCount;
		if (touchCount == 1)
		{
			// Moves by just the amount that puts the panel at half the clip height, which is the
			// point where ScrollEnding stops by itself.
			float scrollValue = (clippingPanel.clipRange.w/2f) - draggablePanel.gameObject.transform.localPosition.y;
			draggablePanel.MoveRelative(new Vector3(0,scrollValue,0));
			EndScroll();
		}
		else if (touchCount == 2)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}
	
	public IEnumerator StartScroll()
	{
		yield return new WaitForSeconds(scrollDelay);
		// Example: 8 s duration at 0.02 s steps gives 400 ticks, each moving clipRange.w/400.
		InvokeRepeating("ScrollEnding", updateScrollFrequency, updateScrollFrequency);
	}
	
	public void EndScroll()
	{
		CancelInvoke("ScrollEnding");
        dragArea.collider.enabled = true;
        nextButtonIcon.GetComponent<TweenPosition>().enabled = true;
        nextButton.collider.enabled = false;
        nextButtonIcon.collider.enabled = true;
	}
	
	public void ScrollEnding()
    {
        float scrollValue = clippingPanel.clipRange.w / (scrollDuration / updateScrollFrequency);
		draggablePanel.MoveRelative(new Vector3(0, scrollValue, 0));
		if (draggablePanel.gameObject.transform.localPosition.y > (clippingPanel.clipRange.w/2f))
		{
            EndScroll();
            // Set to 1 so the next press loads the next scene, as if the player had already
            // skipped once.
            touchCount = 1;
		}
		else if (draggablePanel.gameObject.transform.localPosition.y > 0 && !nextButton.gameObject.activeSelf)
        {
            // The next button shows once the text has moved past its start, which lets the player
            // skip the rest.
            nextButton.gameObject.SetActive(true);
        }
	}
}
