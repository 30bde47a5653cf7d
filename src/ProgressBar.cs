/*
 * Tracks kills against a stage's enemy total. Start takes the total from the level's killCount
 * preset, or else counts the armies across all waves. UnitDead then moves a marker one step right
 * and shrinks the bar for each kill, and AddStageEnemies grows the total mid-stage. stepSize ties
 * the marker to the bar's starting width divided among the enemies.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    private LevelConfiguration levelConfig = null;

    [SerializeField]    
    private UISprite waveBar = null;
    [SerializeField]
    private UISprite wavePoint = null;
    [SerializeField]
    private UISprite bgWave = null;
    [SerializeField]
    private UISprite waveBarBase = null;
    [SerializeField]
    private float MAX_HP_BAR_SCALE_X = 266;
    [SerializeField]
    private float MIN_HP_BAR_SCALE_X = 50;
    [SerializeField]
    private UISysFontLabel killRemain = null;

    private int stageEnemies = 0;
    private int killedCounter = 0;
    private float stepSize = 0;

    public void Start()
    {
        levelConfig = Manager.LevelConfig;
        UserProfile UP = Manager.UserProfileManager.GetSelectedProfile();
        LevelDefinition lvDef = levelConfig.GetLevel(UP.CurrentDungeon, UP.CurrentStage);
        
        string value = null;
        
        if ( lvDef.PresetSetting.TryGetValue("killCount", out value) )
        {
            if ( value != null )
            {
                killRemain.enabled = true;
                killRemain.Text = value;
            }
            // With a killCount preset the label shows it and the wave armies are not counted.
            stageEnemies = int.Parse(value);
        }
        else
        {
            for (int i = 0; i < lvDef.WaveList.Count; i++)
            {
                WaveDefinition waveDef = (WaveDefinition) lvDef.WaveList[i];
                stageEnemies += waveDef.ArmyList.Count;
            }
        }

        // E.g. 10 enemies on a bar scaled to 266 give a step of 26.6 per kill.
        stepSize = (1.0f / stageEnemies) * waveBar.transform.localScale.x;
    }

    public void AddStageEnemies(int count)
    {
        stageEnemies += count;
        // Spreads the length the marker has still to go (one step per enemy left) over the enemies
        // now left, so steps already taken stay where they are and the last kill ends at the end.
        stepSize = stepSize * (stageEnemies - count - killedCounter) / (stageEnemies - killedCounter);
    }

    public void UnitDead(object sender)
    {
        ++killedCounter;

        // Clamped at zero so kills beyond the total never show a negative count.
        killRemain.Text = Mathf.Max(0, (stageEnemies - killedCounter)).ToString();
        if ( wavePoint != null )
        {
            Vector3 wavePointPosition = wavePoint.gameObject.transform.localPosition;
            wavePointPosition.x += stepSize;
            wavePoint.gameObject.transform.localPosition = wavePointPosition;
        }
        
        Vector3 barScale = waveBar.gameObject.transform.localScale;
        // Width runs linearly from MAX at no kills to MIN at all kills, never below 1; e.g. 10
        // enemies, 3 killed, 266 and 50 give 0.7 × 216 + 50 = 201.2.
        Vector3 barScaleChange = new Vector3( Mathf.Max( ((float) (stageEnemies - killedCounter) / (float) stageEnemies) * (MAX_HP_BAR_SCALE_X - MIN_HP_BAR_SCALE_X) + MIN_HP_BAR_SCALE_X, 1), barScale.y, barScale.z);
        waveBar.gameObject.transform.localScale= barScaleChange;
    }
}
