/*
 * Ends a battle. On state entry it stops the MP generator's timer and builds a Hashtable of result
 * values for the win, lose or draw outcome in LevelManager.playerWinLose. It then opens the result
 * popup with ResultPopupHandler as the callback. When the popup reports FinishShow, the handler
 * logs an end-of-stage event for wins and losses, pays the awards, advances progress on a win and
 * saves picked coins. It then saves either the whole profile or a chosen set of its parts. A
 * Confirm response fires sendEvent to leave the state.
 */
using System.Collections;
using System.Globalization;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("End Game Result")]
    public class EndGameResult : FsmStateAction
    {
        private const int PVP_WIN_AWARD_POINT = 100;
        private const int PVP_LOSE_AWARD_POINT = 50;
        /// <summary>
        /// Base coins for a draw; OnEnter adds the player's PVP award from UnitCounter on top of
        /// it.
        /// </summary>
        private const int PVP_DRAW_AWARD_POINT = 25;

        [RequiredField]
        [Tooltip("Trigger Spawn Wave Timer")]
        public FsmOwnerDefault spawnTimerObject;

        [RequiredField]
        [Tooltip("Trigger MP Generator")]
        public FsmOwnerDefault mpGeneratorObject;

        [RequiredField]
        [Tooltip("Result Panel")]
        public FsmOwnerDefault resultPanelObject;

        public FsmEvent sendEvent;

        private GameTimer waveTimer;
        private MPGenerator mpGenerator;
        private UnitManager unitManager;
        private ResultPanel resultPanel;
        private LevelManager levelManager;
        private DropItemsManager dropItemsManager;

        /// <summary>
        /// Kept as fields because OnEnter computes them and ResultPopupHandler adds them to the
        /// profile later: both on a win, the coins alone on a draw.
        /// </summary>
        private int awardCoins;
        private int awardGems;

        public override void Reset()
        {
            spawnTimerObject = null;
        }


        public override void OnEnter()
        {

           
            GameObject go = Fsm.GetOwnerDefaultTarget(spawnTimerObject);
            waveTimer = go.GetComponent<GameTimer>();

            // LevelManager, UnitManager and DropItemsManager are all fetched from this same
            // object, and the rest of the action uses them directly, so that object has to carry
            // all of them.
            go = Fsm.GetOwnerDefaultTarget(mpGeneratorObject);
            levelManager = go.GetComponent<LevelManager>();
            unitManager = go.GetComponent<UnitManager>();
            dropItemsManager = go.GetComponent<DropItemsManager>();
            mpGenerator = go.GetComponent<MPGenerator>();

            // Skipped when the object has no MPGenerator, so ending a battle does not depend on
            // one being present.
            if (mpGenerator != null)
            {
                mpGenerator.TriggerTimer = false;
            }

            // Every outcome adds BattleResult, ResultTitle and SelectedHero. The award and picked
            // keys differ by branch (a loss adds only PickedCoinNum), and all numbers are stored
            // as strings.
            Hashtable popupAttributes = new Hashtable();
            popupAttributes.Add("BattleResult", levelManager.playerWinLose);
            UserProfileManager userProfileMgr = Manager.UserProfileManager;
            UserProfile userProfile = userProfileMgr.GetSelectedProfile();

            if (levelManager.playerWinLose == PlayerWinLose.Win)
            {
                popupAttributes.Add("ResultTitle", "Victory");

                popupAttributes.Add("SelectedHero", userProfile.IngameHeroKey);
                
                Definition gameDef = Manager.GameConfig.GetDefinitionByInternalKey("game");
                // Replays scale the level award by factors stored as strings on the "game"
                // definition. They are parsed with the invariant culture, so "0.5" reads as one
                // half under any device locale. First plays use 1.
                float coinsAwardFactor = 
                     userProfile.IsReplay() 
                    ? float.Parse((string) gameDef.AttributeMap["coinsAwardReplayFactor"], CultureInfo.InvariantCulture)
                    : 1.0f;

                float gemsAwardFactor = 
                    userProfile.IsReplay() 
                    ? float.Parse((string) gameDef.AttributeMap["gemsAwardReplayFactor"], CultureInfo.InvariantCulture)
                    : 1.0f;
                
                Definition levelDef = Manager.LevelConfig.GetLevelSetting(userProfile.CurrentDungeon,
                    userProfile.CurrentStage);
                if (levelDef.AttributeMap["award"] != null)
                {
                    // The int cast truncates the product: an award of "150" with factor 0.5 gives
                    // 75 coins, and "3" with 0.5 gives 1. A level without an award attribute skips
                    // both the value and its popup entry.
                    awardCoins = (int) (int.Parse((string) levelDef.AttributeMap["award"]) * coinsAwardFactor);
                    popupAttributes.Add("AwardCoinNum", awardCoins.ToString());
                }
                // Picked coins and gems are only displayed here; they never enter awardCoins or
                // awardGems.
                popupAttributes.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());
                
                if (levelDef.AttributeMap["awardGems"] != null)
                {
                    awardGems = (int)(int.Parse((string) levelDef.AttributeMap["awardGems"]) * gemsAwardFactor);
                    popupAttributes.Add("AwardGemNum", awardGems.ToString());
                }
                popupAttributes.Add("PickedGemNum", dropItemsManager.CollectedGems.ToString());

                // The PickedItemIcons key is added only when something was picked, so an empty
                // pick list leaves it out.
                if (dropItemsManager.PickedList.Count > 0)
                {
                    popupAttributes.Add("PickedItemIcons", dropItemsManager.GetPickedItemIcons(false));
                }

            }
            else if (levelManager.playerWinLose == PlayerWinLose.Lose)
            {
                // A loss shows no award, only the coins picked up during the battle.
                popupAttributes.Add("ResultTitle", "Fail");

                popupAttributes.Add("SelectedHero", userProfile.IngameHeroKey);

                popupAttributes.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());
            }
            else
            {
                // Any outcome other than Win or Lose is handled as a draw here.
                popupAttributes.Add("ResultTitle", "Draw");
                popupAttributes.Add("SelectedHero", userProfile.IngameHeroKey);

                // Worked example: if CalculatePVPAward returns 10 for the player, the draw pays 25
                // + 10 = 35 coins.
                awardCoins = PVP_DRAW_AWARD_POINT + unitManager.UnitCounter.CalculatePVPAward(UnitOwner.Player);
                popupAttributes.Add("AwardCoinNum", awardCoins.ToString());
            }

            // The popup key is the integer value of PopupType.Result written as text, and the
            // table built above becomes its AttributeMap.
            string resultPopupKey = ((int)PopupType.Result).ToString();
            Definition popupDef = new Definition(resultPopupKey);
            popupDef.AttributeMap = popupAttributes;
            // OnEnter returns right after this call; everything else happens when the popup calls
            // ResultPopupHandler back.
            Manager.PopupManager.ShowPopup(ResultPopupHandler, popupDef);
        }

        private void ResultPopupHandler(PopupResponse response)
        {

            // Responses other than Confirm and FinishShow match no case and do nothing.
            switch (response)
            {
                
                case PopupResponse.Confirm:
                    // This is the only place where the action itself moves the FSM on.
                    Fsm.Event(sendEvent);
                break;

                case PopupResponse.FinishShow:
                    Debug.Log("StartSave");

                    //disable back ground music
                    Manager.Audio.StopBackgroundMusic();

                    // Draws skip the analytics event; wins and losses both log it.
                    if (levelManager.playerWinLose != PlayerWinLose.Draw)
                    {
                        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

                        int dungeonNum = userProfile.CurrentDungeon;
                        int levelNum = userProfile.CurrentStage;
                        Hashtable eventParams = new Hashtable();
                        eventParams.Add("Hero", Manager.UserProfileManager.GetSelectedHero());
                        eventParams.Add("WinLose", levelManager.PlayerWinLose.ToString());
                        // A second WinLose entry is keyed by the hero's key plus "WinLose", so a
                        // hero keyed "X" also adds "XWinLose".
                        eventParams.Add(Manager.UserProfileManager.GetSelectedHero() + "WinLose",
                            levelManager.PlayerWinLose.ToString());
                        eventParams.Add("currentDungeon", dungeonNum);
                        eventParams.Add("currentStage", levelNum);
                        // Each selected army and SP entry gets its own numbered key (equipedArmy0,
                        // equipedArmy1, …), so Hashtable.Add never meets a duplicate key here.
                        for (int i = 0; i < userProfile.SelectedSummonArmy.Count; i++)
                        {
                            eventParams.Add("equipedArmy" + i, userProfile.SelectedSummonArmy[i]);
                        }

                        for (int i = 0; i < userProfile.SelectedSP.Count; i++)
                        {
                            eventParams.Add("equipedSP" + i, userProfile.SelectedSP[i]);
                        }

                        // Only the first activated item is reported.
                        if (userProfile.ActivatedItem.Count > 0)
                            eventParams.Add("usedItem", userProfile.ActivatedItem[0]);

                        Debug.Log("log to flurry before advance progress : [PVE] " + dungeonNum + "-" + levelNum + " End of stage ");
                        // Dungeons 0–4 with stages 0–21 get two-digit numbers in the event name;
                        // for example, dungeon 2, stage 7 gives "[PVE] 02-07 End of stage ". Any
                        // other pair, such as a negative dungeon, uses the fixed unknown-stage
                        // name.
                        if( dungeonNum >= 0 && dungeonNum <= 4 && levelNum >= 0 && levelNum <= 21)
                        {
                            M3Wrapper.LogEventParams("[PVE] " + dungeonNum.ToString("00") + "-" + levelNum.ToString("00") + " End of stage ", eventParams);
                        }else{
                            M3Wrapper.LogEventParams("[PVE] End of stage - unknown stage ", eventParams);
                        }
                    }

                    if (levelManager.playerWinLose == PlayerWinLose.Win)
                    {
                        Manager.Audio.SoundControl.PlaySFX(0, false);
                        // On a win, the profile advances and gains awardCoins and awardGems. The
                        // picked items are saved before map achievements are processed.
                        Manager.UserProfileManager.GetSelectedProfile().Advance();
                        Manager.UserProfileManager.GetSelectedProfile().Coins += awardCoins;
                        Manager.UserProfileManager.GetSelectedProfile().Gems += awardGems;
                        dropItemsManager.SavePickedItem();

                        Manager.AchManager.ProcessMapAchievement();
                    }
                    else
                    {
                        // Sound index 0 is played only for wins; losses and draws both play index
                        // 1.
                        Manager.Audio.SoundControl.PlaySFX(1, false);
                        // A draw pays the coin award its popup shows.
                        if (levelManager.playerWinLose == PlayerWinLose.Draw)
                            Manager.UserProfileManager.GetSelectedProfile().Coins += awardCoins;
                    }

                    // Picked coins are saved for every outcome, before the profile save that
                    // follows.
                    dropItemsManager.SavePickedCoins();

                    // A CurrentDungeon of -10 selects a partial save instead of SaveUserProfile.
                    // Only the used item, pre-game item quantities, slot item keys, in-game
                    // quantities and coins/gems are saved, plus the selected army unless the level
                    // presets it.
                    if(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10)
                    {
                        Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
                    }else{
                        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();                        
                        LevelDefinition currentLevel = Manager.LevelConfig.GetLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);

                        Preset selectArmyPreset = Preset.None;
                        // The army is left unsaved only when the level's PresetType maps "army" to
                        // Config or RandomSelect; a missing entry or any other preset saves it.
                        if(currentLevel.PresetType.TryGetValue("army", out selectArmyPreset)
                            && ( selectArmyPreset == Preset.Config || selectArmyPreset == Preset.RandomSelect))
                        {
                            //do nothing
                        }else{
                            userProfile.SaveSelectedArmy();
                        }
                        userProfile.SaveUsedItem();                        
                        userProfile.SaveBeforeGameItemQty();
                        userProfile.SaveSlotItemKey();
                        userProfile.SaveInGameQty();
                        userProfile.SaveCoinsGem();
                    }

                break;
            }
        }

        public override void OnExit()
        { 
        }
    }
}
