/*
 * Builds and drives the scrolling level map. Start calls Init, which reads the player's last
 * dungeon and stage from the profile and turns them into a global level number (currentPoint).
 * Init then calls CreateMap, which spawns one point per level up to that number, the lines joining
 * them, and any extra-stage branches. Start scrolls the draggable panel to the current point and
 * then either plays the reveal animation for newly reached points or goes straight to its finish
 * handler. That handler records how many points were shown and may open a rating popup or a
 * limited-time package banner. Button, Escape-key and point-click handlers route to the scene,
 * popup and profile managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPanel : MonoBehaviour
{
	/// <summary>
	/// Sprite names for point icons: CreatePoint gives every point the past icon, and the current
	/// level's point is switched to the current icon.
	/// </summary>
	private const string POINT_CURRENT = "icon_current";
	private const string POINT_PAST = "icon_past";

    /// <summary>
    /// Bounds for the draggable panel's local y used by MovePanelToPoint, which clamps each move so
    /// the panel stays between these two values.
    /// </summary>
    public static int MAP_PANEL_START_Y = 360;
    public static int MAP_PANEL_MAX_Y = 1790;

    public GameObject linePrefabs;
    public GameObject pointPrefabs;

    public GameObject lineGroup;
    public GameObject pointGroup;

    /// <summary>
    /// Holds the points for levels 1..currentPoint in order, so index i is level i + 1; extra-stage
    /// points are not stored here. lineList holds the segment from point i to point i + 1.
    /// </summary>
    private List<MapPoint> pointList;
    private List<UISprite> lineList;

    private UserProfileManager userProfileMgr;
    private UserProfile userProfile;

    private DungeonConfiguration config;

    /// <summary>
    /// Previous level point, assigned in CreateMap together with currentPointSP; lastLineSP is the
    /// line leading into the current point.
    /// </summary>
    [SerializeField]
    private MapPoint lastPointSP;

    [SerializeField]
    private MapPoint currentPointSP;

    [SerializeField]
    private MapPoint growPointSP;

    private UISprite lastLineSP;

    private Transform mapPanelTran;
    /// <summary>
    /// Extra stages from the dungeon configuration: the int key is the count of main points after
    /// which the branch is drawn, and the pair holds the stage definition and its "x,y" position.
    /// </summary>
    private List<KeyValuePair<int, KeyValuePair<Definition, string>>> drawExtraStages;

    private int lastDungeon;
    private int lastStage;
    /// <summary>
    /// Global level number of the player's last stage, from GetStageLevel; CreateMap builds exactly
    /// this many points, so the current point sits at index currentPoint - 1.
    /// </summary>
    private int currentPoint;
    private int totalLevel;

    private bool comingSoon = false;

    [SerializeField]
    private UIButtonEventDispatcher rewardButton;

    [SerializeField]
    private UIButtonEventDispatcher	backBtn;

    [SerializeField]
    private UIButtonEventDispatcher	continueBtn;

	[SerializeField]
	private UIDraggablePanel mapDraggablePanel;

    public bool showLevels = false;
    public bool canSelectLevel = false;

    private int lastTouchLevel;

    private string specialPackageKey;

    #region Mono

    /// <summary>
    /// Managers and lists are set up here because Init and CreateMap, run from Start, read them.
    /// </summary>
    void Awake()
    {
        config = Manager.DungeonConfig;
        userProfileMgr = Manager.UserProfileManager;
        userProfile = userProfileMgr.GetSelectedProfile();

        pointList = new List<MapPoint>();
        lineList = new List<UISprite>();
    }

    /// <summary>
    /// Handlers are added on enable and removed on disable, so a panel that is toggled keeps one
    /// subscription per button.
    /// </summary>
    void OnEnable()
    {
		if(null != backBtn)
			backBtn.ClickHandler += HandleBackButtonClick;

		if(null != continueBtn)
	        continueBtn.ClickHandler += HandleContinueButtonClick;

        if (null != rewardButton)
            rewardButton.ClickHandler += HandleRewardButtonClick;
    }

    void OnDisable()
    {
		if(null != backBtn)
			backBtn.ClickHandler -= HandleBackButtonClick;

		if(null != continueBtn)
	        continueBtn.ClickHandler -= HandleContinueButtonClick;

        if (null != rewardButton)
            rewardButton.ClickHandler -= HandleRewardButtonClick;
    }

    private void HandleBackButtonClick (GameObject sender)
	{
        Manager.SceneManager.OnClickBack();
	}

	private void HandleContinueButtonClick (GameObject sender)
	{
        Manager.SceneManager.OnClickContinue();
	}

    /// <summary>
    /// Hides the button at once; RefreshRewardButton shows it again when the manager reports a
    /// reward.
    /// </summary>
    void HandleRewardButtonClick(GameObject sender)
    {
        Manager.DailyRewardManager.ShowDailyRewardPopup();
        rewardButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only Confirm acts, buying the package that NewStageAnimationFinshed stored in
    /// specialPackageKey before showing the banner.
    /// </summary>
    private void OnClickBannerPopup(PopupResponse response)
    {
        switch (response)
        {
			case PopupResponse.Confirm:
				Manager.M3Wrapper.PurchasePackage(specialPackageKey);
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
        }
    }

    /// <summary>
    /// Escape first closes the top popup; only when no popup is open does it act as the back
    /// button.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PopupManager popupMgr = Manager.PopupManager;
            if (popupMgr.IsShowing)
            {
                popupMgr.HideLastPopup();
            }
            else
            {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    #endregion

    /// <summary>
    /// lastDungeon and lastStage come from the profile and are written back as the current dungeon
    /// and stage, replacing any earlier bonus-stage selection.
    /// </summary>
    private void Init()
    {
        mapPanelTran = this.transform;

        lastDungeon = userProfile.GetLastDungeon();
        lastStage = userProfile.GetLastStage(lastDungeon);

        // -10 is the dungeon value HandleMapPointClick sets for a bonus stage; the profile is
        // reloaded before its fields are overwritten.
        if (userProfile.CurrentDungeon == -10)
        {
            Manager.UserProfileManager.ReloadUserProfile();
        }

        userProfile.CurrentDungeon = lastDungeon;
        userProfile.CurrentStage = lastStage;

        Definition dungeon = config.getDungeonSetting(userProfile.CurrentDungeon);

        currentPoint = config.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);

        // The coming-soon flag is read only past stage 20. The clamp to 20 happens after
        // currentPoint and the profile's stage are set, so only the lastStage field is limited.
        if (lastStage > 20)
        {
            if (dungeon.AttributeMap["ComingSoon"] != null)
            {
                comingSoon = bool.Parse(dungeon.GetAttributeValue("ComingSoon"));
            }

            lastStage = 20;
        }

        UIPanel panel = mapDraggablePanel.GetComponent<UIPanel>();
        Vector4 clipRange = panel.clipRange;
        // Caps the clip width at 1280: a 1920-wide screen clips to 1280, a 1024-wide screen to
        // 1024.
        clipRange.z = System.Math.Min(1280, Screen.width);
        panel.clipRange = clipRange;

        drawExtraStages = Manager.DungeonConfig.ExtraStages;

        // CreateMap needs currentPoint and drawExtraStages to be set first.
        CreateMap(userProfile.CurrentDungeon);
    }

    void Start()
    {
        Init();
        
        Debug.Log("currentPoint - " + currentPoint);

        // Requires currentPoint to be at least 1; CreateMap has built exactly currentPoint points.
        currentPointSP = pointList[currentPoint - 1];
        
        MovePanelToPoint(currentPointSP.transform.localPosition.y);

        // LastMapPoint holds the point count from the previous visit, so the reveal plays only
        // when new points exist, and never from level 60 on. Both paths end in
        // NewStageAnimationFinshed.
        if (currentPoint < 60 && userProfile.LastMapPoint < pointList.Count)
        {
            NewStageAnimation();
        }
        else
        {
            NewStageAnimationFinshed();
        }

        RefreshRewardButton();
    }

    /// <summary>
    /// Moves the panel so the point at local y pointY sits at panel y 0, clamped to the panel
    /// bounds. Example: with the panel at 360, a point at -900 gives +540, within the 1430 allowed,
    /// so the panel ends at 900. A point at 200 gives -560, which Max clamps to 0, so the panel
    /// stays.
    /// </summary>
    private void MovePanelToPoint(float pointY)
    {
        float currentY = mapDraggablePanel.transform.localPosition.y;
        Debug.Log("currentY - " + currentY + ": pointY - " + pointY);

        float relativeY = -(currentY + pointY);
        if (relativeY > 0)
        {
            relativeY = Mathf.Min(relativeY, MAP_PANEL_MAX_Y - currentY);
        }

        if (relativeY < 0)
        {
            relativeY = Mathf.Max(relativeY, MAP_PANEL_START_Y - currentY);
        }

        mapDraggablePanel.MoveRelative(new Vector3(0, relativeY, 0));
    }

    /// <summary>
    /// Runs on both pause and resume, so a reward that became available while the app was in the
    /// background shows on return.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        RefreshRewardButton();
    }

    private void RefreshRewardButton()
    {
        bool hasReward = Manager.DailyRewardManager.HasDailyReward();
        rewardButton.gameObject.SetActive(hasReward);

        TweenScale scale = rewardButton.GetComponent<TweenScale>();
        if (null != scale)
        {
            scale.enabled = hasReward;
        }

        TweenAlpha alpha = rewardButton.GetComponentInChildren<TweenAlpha>();
        if (null != alpha)
        {
            alpha.enabled = hasReward;
        }
    }

    /// <summary>
    /// Hides the current point, grows the incoming line (1 s delay, 0.5 s long) and fades the icon
    /// in at 1.5 s, just as the line finishes. With no previous point, the fade starts at 0.5 s.
    /// </summary>
    private void NewStageAnimation()
    {
        currentPointSP.Icon.alpha = 0;
        currentPointSP.Label.alpha = 0;

        if (lastPointSP != null && lastLineSP != null)
        {
            StartLineAnimation(lastLineSP);
        }

        currentPointSP.Icon.spriteName = POINT_CURRENT;

        TweenColor tween = currentPointSP.Icon.gameObject.AddComponent<TweenColor>();
        tween.from = new Vector4(1f, 1f, 1f, 0f);
        tween.to = Vector4.one;
        tween.delay = (lastPointSP == null) ? .5f : 1.5f;
        tween.duration = 0.5f;
        tween.method = UITweener.Method.EaseInOut;
        tween.style = UITweener.Style.Once;
        tween.eventReceiver = this.gameObject;
        // The finish callback is looked up by method name, so renaming NewStageAnimationFinshed
        // breaks this link.
        tween.callWhenFinished = "NewStageAnimationFinshed";
        tween.Reset();
    }

    private void NewStageAnimationFinshed()
    {
        // Storing the count stops the reveal from replaying on the next visit.
        userProfile.LastMapPoint = pointList.Count;
        currentPointSP.Label.alpha = 1;

        Debug.Log("lastDungeon:" + lastDungeon + " UnlockNotif:" + userProfile.UnlockNotificationDungeon);

        // Only Show 1 popup inner Delay, It's show to rating popup or (banner popup)
        bool showRating = DisplayRatingPopup();

        // The banner is tried only when no rating popup opened, and then with a 40% chance (rate
        // above 0.6).
        float rate =  UnityEngine.Random.Range(0, 1f);
        if (!showRating && rate > 0.6f)
        {
            ArrayList packageList = Manager.PackageConfig.GetPackageListByType(PackageConfiguration.PackageType.LimitedTime);
            if (packageList.Count < 1)
            {
                return;
            }

            TimeSpan timeSpan = Manager.InstalledTimeSpan;
            double totalHours = timeSpan.TotalHours;

            foreach (var pkgObject in packageList)
            {
                Definition shopPackage = (Definition)pkgObject;
                Debug.Log("ShopPackage - " + shopPackage.Key);

                // retentionPeriod is in hours and is compared with hours since install; the first
                // package still inside its period is shown. Example: a period of 72 with 50 hours
                // installed shows the banner, while 80 hours skips it. The loop returns after
                // showing one popup.
                int packageRetentionPeriod = int.Parse(shopPackage.GetAttributeValue("retentionPeriod"));
                if(packageRetentionPeriod >= totalHours)
                {
                    specialPackageKey = shopPackage.Key;

                    Hashtable popTable = new Hashtable();
                    popTable.Add("bannerImgName", "icon_popup_BS");
                    popTable.Add("ImgTitle", Localization.instance.Get("txt_ExAnnounceTitle"));
                    string msg = string.Format(Localization.instance.Get("txt_ExAnnounceContent"), 
                        shopPackage.GetAttributeValue("qtyCoins"), 
                        shopPackage.GetAttributeValue("qtyGems"), 
                        shopPackage.GetAttributeValue("price"));
                    popTable.Add("Message", msg);
                    popTable.Add("CloseButtonVisible", "True"); 

                    int popupID = 15;
                    string key = popupID.ToString();
                    Definition def = new Definition(key); 
                    def.AttributeMap = popTable;

                    Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(OnClickBannerPopup), def);
                    return;
                }
            }
        }
    }

	/// <summary>
	/// Records the last dungeon as already announced, unless it is marked coming soon, and saves
	/// the profile.
	/// </summary>
	private void ShowNewDungeonMessage() {
        Localization localization = Localization.instance;
        if (!comingSoon) {
            userProfile.UnlockNotificationDungeon = lastDungeon;
            userProfile.SaveUserProfile();
        }
	}

	public void ConfirmUnlockDungeon(PopupResponse response)
    {
	}

    private void LoadNextDungeon(int nextDungeon)
    {
    }

    /// <summary>
    /// Debug buttons that print point positions, recompute lines and toggle showLevels.
    /// </summary>
    void OnGUI2()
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
        if (GUI.Button(new Rect(150, 10, 150, 30), "PointPos"))
        {
            PrintPos();
        }
        if (GUI.Button(new Rect(300, 10, 150, 30), "ResetLine"))
        {
            ResetLine();
        }
        if (GUI.Button(new Rect(Screen.width / 2 + 10, 10, 150, 30), label))
        {
            showLevels = !showLevels;
        }
    }

    /// <summary>
    /// Offers the rating popup only at levels 5, 10 and 15, using RatingPopupPercentage as a 0..1
    /// chance; a value of 0 turns it off.
    /// </summary>
    private bool DisplayRatingPopup()
    {
        UserProfileManager userProfileMgr = Manager.UserProfileManager;
        if (userProfileMgr.RatingPopupPercentage == 0)
        {
            return false;
        }

        UserProfile userProfile = userProfileMgr.GetSelectedProfile();
        int levelID = Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);
        Localization localization = Localization.instance;
        Debug.Log("DisplayRatingPopup - " + userProfileMgr.RatingPopupPercentage);
        Debug.Log("DisplayRatingPopup - " + levelID);
        switch (levelID)
        {
            case 5:
            case 10:
            case 15:
            {
                float rate =  UnityEngine.Random.Range(0, 1f);
                if (rate < userProfileMgr.RatingPopupPercentage)
                {
                    Debug.Log("DisplayRatingPopup - Popup");
                    Hashtable popTable = new Hashtable();
                    popTable.Add("Title", " ");
                    popTable.Add("Message", localization.Get("txt_askRatingMsg"));
                    popTable.Add("OKButtonLabel", " "); 
                    popTable.Add("CancelButtonLabel", " ");
                    popTable.Add("CloseButtonVisible", "false"); 
                    popTable.Add("PopupIcon", "icon_caution");
                    int popupID = 1;
                    string key = popupID.ToString();
                    Definition def = new Definition(key);
                    def.AttributeMap = popTable;

                    Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(PressRatingPopup), def);
                    return true;
                }
                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Confirm turns the popup off for good and opens a store page. Cancel or Close halves the
    /// chance and drops it to 0 once it falls below 0.25: from 1.0 it goes 0.5, then 0.25, then
    /// 0.125 becomes 0, so three refusals end it.
    /// </summary>
    public void PressRatingPopup(PopupResponse response)
    {
        UserProfileManager userProfileMgr = Manager.UserProfileManager;
        switch (response)
        {
            case PopupResponse.Confirm:
            {
                userProfileMgr.RatingPopupPercentage = 0;
                // On the Google store build, the review page gets the device language appended
                // unless it is "en"; other stores get a fixed web page.
                if (Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
                {
                    string language = LocaleManager.DeviceLocale();
                    if (language == "en")
                    {
                        Application.OpenURL("market://details?id=com.example.mapgame&reviewId=0");
                    }
                    else
                    {
                        Application.OpenURL("market://details?id=com.example.mapgame&reviewId=0&hl=" + language);
                    }
                }
                else
                {
                    Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.example.mapgame");
                }
                break;
            }
            case PopupResponse.Cancel:
            case PopupResponse.Close:
            {
                UserProfile userProfile = userProfileMgr.GetSelectedProfile();
                userProfileMgr.RatingPopupPercentage *= 0.5f;
                if (userProfileMgr.RatingPopupPercentage < 0.25f)
                {
                    userProfileMgr.RatingPopupPercentage = 0;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Destroys any existing points and lines, then walks dungeons from 1 upward, adding a point
    /// for each stage with a non-empty position string, until the count reaches currentPoint. Extra
    /// stages are drawn after every point except the last. Example: with 20 stages per dungeon and
    /// currentPoint 23, it builds dungeon 1's 20 points and the first 3 of dungeon 2.
    /// </summary>
    public void CreateMap(int dungeonID)
    {
        //clear new map.
        if (pointList.Count > 0)
        {
            foreach (var item in pointList)
                Destroy(item.gameObject);

            pointList.Clear();
            Debug.Log("Clear :pointList");
        }

        //clear new map.
        if (lineList.Count > 0)
        {
            foreach (var line in lineList)
                Destroy(line.gameObject);

            lineList.Clear();
            Debug.Log("Clear :lineList");
        }

        bool found = false;

        int dungeonIDIdx = 0;
        while(!found)
        {
            // Maps stage number strings "1", "2", ... to "x,y" positions; its attribute count
            // gives how many stages this dungeon has.
            Definition levelList = config.GetStagePointDefinition(dungeonIDIdx + 1);

            for (int stage = 0; stage < levelList.AttributeMap.Count; stage++)
            {
                string level = Manager.DungeonConfig.GetStageLevel(dungeonIDIdx + 1, stage + 1).ToString();
                string levelValue = levelList.AttributeMap[(stage + 1).ToString()] as string;
                if (string.IsNullOrEmpty(levelValue))
                {
                    continue;
                }

                MapPoint newPoint = CreatePoint(level, (stage + 1).ToString(), levelValue, canSelectLevel);
                pointList.Add(newPoint);
                if (pointList.Count >= currentPoint)
                {
                    found = true;
                    break;
                }
                DrawExtraStage(pointList.Count);
            }

            dungeonIDIdx ++;
        }

        currentPointSP = pointList[currentPoint - 1];
        currentPointSP.Icon.spriteName = POINT_CURRENT;
        currentPointSP.Icon.MakePixelPerfect();

        // The loop stops at exactly currentPoint points, so index currentPoint - 2 is the previous
        // point.
        if (pointList.Count > 1)
            lastPointSP = pointList[currentPoint - 2];

        // n points give n - 1 segments, so the last segment ends at the current point.
        for (int i = 0; i < pointList.Count - 1; i++)
        {
            UISprite line = CreateLine(i, pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
            lineList.Add(line);
        }

        if (lineList.Count > 0)
            lastLineSP = lineList[lineList.Count - 1];
    }

    /// <summary>
    /// For each extra stage keyed to the given level count, adds a clickable branch point with the
    /// stage's own icon and a line to it from main point number level. Neither the point nor the
    /// line goes into pointList or lineList, so those keep their level indexing. A branch off the
    /// point just before the current level gets the same grow and fade-in as a new stage.
    /// </summary>
    private void DrawExtraStage(int level)
    {
        foreach (var extraStage in drawExtraStages)
        {
            if (extraStage.Key == level)
            {
                KeyValuePair<Definition, string> extraDef = extraStage.Value;
                string extraName = ((Definition)extraDef.Key.ChildObjectMap["level_setting"]).GetAttributeValue("name");
                extraName = string.Empty;
                string extraValue = extraDef.Value;
                MapPoint extraPoint = CreatePoint(extraName, extraDef.Key.Key, extraValue, true);
                extraPoint.name = "MapPoint-ExStage" + level.ToString("00");
                extraPoint.Icon.spriteName = ((Definition)extraDef.Key.ChildObjectMap["level_setting"]).GetAttributeValue("icon");
                extraPoint.Icon.MakePixelPerfect();
                extraPoint.Icon.transform.localPosition = Vector3.zero;
                extraPoint.collider.enabled = true;
                extraPoint.Icon.GetComponent<TweenPosition>().enabled = true;

                UISprite extraLine = CreateLine(level, pointList[level - 1].transform.localPosition, extraPoint.transform.localPosition);

                if (level + 1 == currentPoint)
                {
                    StartLineAnimation(extraLine);

                    TweenColor tween = extraPoint.Icon.gameObject.AddComponent<TweenColor>();
                    tween.from = new Vector4(1f, 1f, 1f, 0f);
                    tween.to = Vector4.one;
                    tween.delay = (extraPoint == null) ? .5f : 1.5f;
                    tween.duration = 0.5f;
                    tween.method = UITweener.Method.EaseInOut;
                    tween.style = UITweener.Style.Once;
                    tween.Reset();
                }
            }
        }

    }

    /// <summary>
    /// Points start as past and not clickable, with icon depth 2 so they draw above lines at depth
    /// 0. A drawPos of "120,-340" places the point at (120, -340, 0); any string without exactly
    /// one comma leaves the prefab position.
    /// </summary>
    private MapPoint CreatePoint(string name, string key, string drawPos, bool allowClick)
    {
        MapPoint point = NGUITools.AddChild(pointGroup, pointPrefabs).GetComponent<MapPoint>();
        point.name = "MapPoint-" + name;
        point.Label.Text = string.Empty + name;
        point.collider.enabled = false;
        point.Label.enabled = true;
        point.Icon.spriteName = POINT_PAST;

        point.transform.localScale = Vector3.one;

        point.Icon.MakePixelPerfect();

        string[] coords = drawPos.Split(',');
        if (coords.Length == 2)
        {
            point.transform.localPosition = new Vector3(float.Parse(coords[0]), float.Parse(coords[1]), 0f);
        }

        point.Icon.depth = 2;

        MapPoint mapPoint = point.GetComponent<MapPoint>();
        if (mapPoint != null)
        {
            mapPoint.PointKey = key;
        }

        // Clickable points route their clicks to HandleMapPointClick.
        if (allowClick)
        {
            point.collider.enabled = allowClick;
            UIButtonEventDispatcher buttonEventDis = point.GetComponent<UIButtonEventDispatcher>();
            buttonEventDis.ClickHandler += HandleMapPointClick;
        }

        return point;
    }

    /// <summary>
    /// Sets a left pivot at the start point, stretches the x scale to the distance at height 10,
    /// then rotates toward the end point. Example: (0,0) to (0,100) gives scale (100, 10, 1) and
    /// angle 90.
    /// </summary>
    private UISprite CreateLine(int index, Vector3 fromPosition, Vector3 toPosition)
    {
        UISprite line = NGUITools.AddChild(lineGroup, linePrefabs).GetComponent<UISprite>();
        line.name = "MapLine" + index; 
        line.pivot = UIWidget.Pivot.Left;
        line.cachedTransform.localPosition = fromPosition;
        float distance = Vector3.Distance(fromPosition, toPosition);
        line.cachedTransform.localScale = new Vector3(distance, 10, 1);
        float distX = toPosition.x - fromPosition.x;
        float distY = toPosition.y - fromPosition.y;
        // Mathf.Rad2Deg converts radians to degrees. Example: a segment from (0,0) to (10,10) gives 45.
        float angle = Mathf.Atan2(distY, distX) * Mathf.Rad2Deg;
        line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

        line.depth = 0;

        return line;
    }

    /// <summary>
    /// Grows a line along its length from zero to its current scale, so call it only after
    /// CreateLine has set the scale.
    /// </summary>
    public void StartLineAnimation(UISprite line)
    {
        TweenScale tween = line.gameObject.AddComponent<TweenScale>();
        tween.from = new Vector3(0, 10, 1);
        tween.to = line.cachedTransform.localScale;
        tween.delay = 1f;
        tween.duration = 0.5f;
        tween.method = UITweener.Method.EaseInOut;
        tween.style = UITweener.Style.Once;
        tween.Reset();
    }

    /// <summary>
    /// Recomputes every line from the current point positions using CreateLine's math; lineList
    /// needs one line for each consecutive pair of points.
    /// </summary>
    public void ResetLine()
    {
        for (int i = 0; i < pointList.Count - 1; i++)
        {
            UISprite line = lineList[i];
            line.pivot = UIWidget.Pivot.Left;
            line.cachedTransform.localPosition = pointList[i].transform.localPosition;
            float distance = Vector3.Distance(pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
            line.cachedTransform.localScale = new Vector3(distance, 10, 1);
            float distX = pointList[i + 1].transform.localPosition.x - pointList[i].transform.localPosition.x;
            float distY = pointList[i + 1].transform.localPosition.y - pointList[i].transform.localPosition.y;
            float angle = Mathf.Atan2(distY, distX) * Mathf.Rad2Deg;
            line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
    }

    /// <summary>
    /// Recenters the map on the clicked point. A bonus-stage key loads that stage: dungeon -10
    /// marks it, and the stage number is the key's text from index 6 on, so a shorter or
    /// non-numeric key throws.
    /// </summary>
    private void HandleMapPointClick(GameObject sender)
    {
		MovePanelToPoint(sender.transform.localPosition.y);

        MapPoint mapPoint = sender.GetComponent<MapPoint>();
        if (mapPoint != null && Manager.LevelConfig.IsBonusStage(mapPoint.PointKey))
        {
            userProfile.CurrentDungeon = -10;
            userProfile.CurrentStage = int.Parse(mapPoint.PointKey.Substring(6));

            userProfile.LoadPresetUserProfile(userProfile.CurrentDungeon, userProfile.CurrentStage);
            Manager.SceneManager.OnClickContinue();
        }

        Debug.Log("HandleMapPointClick level key : " + mapPoint.PointKey);
    }

    /// <summary>
    /// Logs point positions as config XML, with attribute names restarting every 20: index 0 gives
    /// "1", index 19 gives "20" and index 23 gives "4". Coordinates are floored.
    /// </summary>
    public void PrintPos()
    {
        string posString = "<object name=\"pointPositions\" id=\"1\">\n";
        for (int i = 0; i < pointList.Count; i++)
        {
            posString += "\t<attribute name=\"" + ((i + 1) - ((i / 20) * 20)) + "\" value=\"" + Mathf.FloorToInt(pointList[i].transform.localPosition.x) + "," + Mathf.FloorToInt(pointList[i].transform.localPosition.y) + "\" />\n";
        }
        posString += "</object>";
        Debug.Log("level postion config for dungeon" + userProfile.CurrentDungeon.ToString("000") + " :\n" + posString);
    }
}
