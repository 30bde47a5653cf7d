/*
 * Loads the current stage's background prefab and battle music when the scene starts, then derives
 * the stage's horizontal bounds from the BoxCollider on the "StageBG" object and offers helpers
 * that clamp positions inside them. Start reads the level setting for the selected profile's
 * current dungeon and stage, instantiates the background under that parent, starts the music, and
 * copies the collider's size and center into bgBound and into the static min/max used by
 * BoundVectorInMap. Those static values are shared by every instance and stay zero until a Start
 * has run, so BoundVectorInMap clamps around zero before then.
 */
using System;
using UnityEngine;

public class EnvManager : MonoBehaviour
{
    public const int STAGE_BOUNDARY_OFFSET = -1;
    public const float STAGE_BOUNDARY_RIGHT_OFFSET = -0.3f; // 牆壁作在背景中，需要位移
    public const float FLOOR_HEIGHT = 0.11f;
    private const string KEY_STAGE_BG = "stageBackground";
    private const string RESOURCE_STAGE_BG_DIR = "Prefabs/BG/";
    private const string KEY_STAGE_BGM = "stageBGM";
    private const string RESOURCE_STAGE_BGM_DIR = "Sound/BGM/battle/";
    private const string RESOURCE_STAGE_BGM_PREFIX = "ThorRedux_battle";
    private const string RESOURCE_PVP_STAGE_BGM = "SavageThor_gameplay1";
    private const string RESOURCE_TUTORIAL_BGM = "ThorRedux_battle1";

	  private GameObject bgParent;
    private LevelConfiguration levelConfig;
    private int currentLevel;
    private string stageBGM;
    private bool isFinishLoad;
    /// <summary>
    /// Static so BoundVectorInMap can clamp without an instance; whichever EnvManager runs Start
    /// last decides the values.
    /// </summary>
    private static float bgBoundMin=0,bgBoundMax=0;
    private Rect bgBound;

    public bool IsFinishLoad
    {
        get { return isFinishLoad; }
        set { isFinishLoad = value; }
    }

    public Rect BgBound
    {
        get { return bgBound; }
        set { bgBound = value; }
    }

    // suffixes of the background resource
    private string[] bgComponent = new string[] { string.Empty };

    // Use this for initialization
    void Start()
    {
        levelConfig = Manager.LevelConfig;
        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
        Definition levelSetting = levelConfig.GetLevelSetting(userProfile.CurrentDungeon, userProfile.CurrentStage);
        stageBGM = levelSetting.GetAttributeValue(EnvManager.KEY_STAGE_BGM);

        bgParent = GameObject.Find("StageBG");
        LoadStageBG();
        LoadStageBGM();

        IsFinishLoad = true;
        // Requires the "StageBG" object to carry a BoxCollider; the bounds are read only after the
        // background has been loaded under it.
        BoxCollider boxCollider = bgParent.GetComponent<BoxCollider>();

        bgBound.width = boxCollider.size.x;
        bgBound.height = boxCollider.size.y;
        // The center is assigned after width and height because Rect.center moves the rect while
        // keeping its size; e.g. width 30 and center x 15 give x 0 and xMax 30. The collider's
        // local center is used, and its z is dropped by the Vector3 to Vector2 conversion.
        bgBound.center = boxCollider.center;

        // Rect.x is center.x minus half the width, so these hold the left and right edges of the
        // collider box.
        bgBoundMin = bgBound.x;
        bgBoundMax = bgBound.xMax;
    }

    private void LoadStageBG()
    {
        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
        Definition levelSetting = levelConfig.GetLevelSetting(userProfile.CurrentDungeon, userProfile.CurrentStage);

        string bgPath = null;
        string current_level_bg = levelSetting.GetAttributeValue(EnvManager.KEY_STAGE_BG);

        try
        {
            // bgComponent holds only one empty suffix, so this runs once and loads the prefab
            // named by the level's background attribute.
            for (int i = 0; i < bgComponent.Length; i++)
            {
                bgPath = EnvManager.RESOURCE_STAGE_BG_DIR;
                bgPath += current_level_bg + bgComponent[i];

                // If the prefab is missing, Resources.Load returns null and Instantiate throws an
                // ArgumentException, which the catch below logs together with the path tried.
                GameObject bg = (GameObject)Instantiate(Resources.Load(bgPath, typeof(GameObject)));
                bg.transform.parent = bgParent.transform;
                var newPos = bg.transform.localPosition;
                // Only z is reset, so the prefab keeps its own x and y offset relative to the
                // parent while sitting on the parent's depth plane.
                newPos.z = 0f;
                bg.transform.localPosition = newPos;
            }
        }
        catch (ArgumentException ae)
        {
            Debug.LogWarning("** EXCEPTION " + ae.Message + " " + bgPath);
        }
    }

    /// <summary>
    /// Limits a game object to be restricted in border of stage
    /// </summary>
    /// <param name="gameObject">Game object.</param>
    public void BoundInMap(GameObject gameObject)
    {
        BoundInMap(gameObject, 0f);
    }

    public void BoundInMap(GameObject gameObject, float xOffset)
    {
        BoundInMap(gameObject, xOffset, xOffset);
    }

    public void BoundInMap(GameObject gameObject, float xLeftOffset, float xRightOffset)
    {
        var tempPos = gameObject.transform.position;
        // Only x is clamped; the left offset raises the minimum and the right offset lowers the
        // maximum, e.g. bounds 0 to 30 with offsets 1 and 0.3 give a range of 1 to 29.7.
        tempPos.x = Mathf.Clamp(tempPos.x, bgBound.x + xLeftOffset, bgBound.xMax - xRightOffset);
        gameObject.transform.position = tempPos;
    }

    public static Vector3 BoundVectorInMap(Vector3 position, float xLeftOffset, float xRightOffset)
    {
        Vector3 boundedPosition = position;
        // Same clamp as BoundInMap but using the static edges from the last Start, not this
        // instance's bgBound.
        boundedPosition.x = Mathf.Clamp(position.x, bgBoundMin + xLeftOffset, bgBoundMax - xRightOffset);
        return boundedPosition;
    }

    public Vector3 ConvertPositionToOtherSide(UnitOwner owner, Vector3 position)
    {     
        //Boundary :  from 3 to 26.5
        Vector3 newPosition = position;
        if (owner == UnitOwner.Player)
        {
            // Both branches reduce to 29.5 minus x, mirroring across the midpoint of 3 and 26.5;
            // e.g. x 5 becomes 24.5 and 24.5 becomes 5.
            newPosition.x = 26.5f - (position.x - 3);
        }
        else
        {
            newPosition.x = 3 + (26.5f - position.x);
        }
        return newPosition;
    }

    private void LoadStageBGM()
    {
        string bgmPath = null;

        try
        {
            Manager.Audio.ReloadSoundVolume();
            if (Manager.UserProfileManager.ActiveTutorial)
            {
                bgmPath = EnvManager.RESOURCE_STAGE_BGM_DIR + EnvManager.RESOURCE_TUTORIAL_BGM;
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so the suffix is 1 or 2.
                bgmPath = EnvManager.RESOURCE_STAGE_BGM_DIR + EnvManager.RESOURCE_STAGE_BGM_PREFIX + UnityEngine.Random.Range(1, 3);
            }

            AudioClip bgm = (AudioClip)Resources.Load(bgmPath);
            Manager.Audio.PlayBackgroundMusic(bgm);
        }
        catch (Exception ex)
        {
            Debug.LogError("** EXCEPTION " + ex.Message);
            Debug.Log("Fail to play BGM, current level : " + currentLevel);
        }
    }
		
	/// <summary>
	/// OnGUI2 is not a Unity message name, so it runs only when called; it refreshes bgBound from
	/// the collider but leaves the static edges used by BoundVectorInMap unchanged.
	/// </summary>
	public void OnGUI2() {
        BoxCollider boxCollider = bgParent.GetComponent<BoxCollider>();	
		
		bgBound.width = boxCollider.size.x;
		bgBound.height = boxCollider.size.y;
        bgBound.center = boxCollider.center;
	}
}
