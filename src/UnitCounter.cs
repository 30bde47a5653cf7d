using System;
using System.Collections.Generic;

/// <summary>
/// Tracks the units on the field and kills per side, and limits how many of certain summons the
/// player may have at once.
/// </summary>
public class UnitCounter
{
    string[] summonHeroKey;

    /// <summary>
    /// When UnitCounter initial , will calculate restrict summon in Per Battle
    /// </summary>
    Dictionary<string, int> restrictSummonDict;

    /// <summary>
    /// PlayerSummon Dictionary, Key: Summon Key , Value: Counter
    /// </summary>
    Dictionary<string, int> playerSummonDict;

    /// <summary>
    /// PlayerSpawnList, Key: characterNmae , Value:Character
    /// </summary>
    Dictionary<string, Character> playerSpawnList;

    /// <summary>
    /// EnemySpawnList, Key: characterNmae , Value:Character
    /// </summary>
    Dictionary<string, Character> enemySpawnList;

	/// <summary>
	/// PlayerKillList, Key: characterNmae , Value:Character
	/// </summary>
	Dictionary<string, Character> playerKillList;

	/// <summary>
	/// EnemyKillList, Key: characterNmae , Value:Character
	/// </summary>
	Dictionary<string, Character> enemyKillList;

    int playerSummonCount;
    int enemySummonCount;

	public Dictionary<string, Character> EnemyKillList
	{
		set { enemyKillList = value; }
		get { return enemyKillList; }
	}

	public Dictionary<string, Character> PlayerKillList
	{
		set { playerKillList = value; }
		get { return playerKillList; }
	}


    public int EnemySummonCount
    {
        set { enemySummonCount = value; }
        get { return enemySummonCount; }
    }

    public int PlayerSummonCount
    {
        set { playerSummonCount = value; }
        get { return playerSummonCount; }
    }

    public string[] SummonHeroKey
    {
        set { summonHeroKey = value; }
        get { return summonHeroKey; }
    }

    public Dictionary<string, Character> EnemySpawnList
    {
        set { enemySpawnList = value; }
        get { return enemySpawnList; }
    }

    public Dictionary<string, Character> PlayerSpawnList
    {
        set { playerSpawnList = value; }
        get { return playerSpawnList; }
    }

    public Dictionary<string, int> PlayerSummonDict
    {
        set { playerSummonDict = value; }
        get { return playerSummonDict; }
    }

    public Dictionary<string, int> RestrictSummonDict
    {
        set { restrictSummonDict = value; }
        get { return restrictSummonDict; }
    }

    public UnitCounter()
    {
        restrictSummonDict = new Dictionary<string, int>();
        playerSummonDict = new Dictionary<string, int>();
        playerSpawnList = new Dictionary<string, Character>();
        enemySpawnList = new Dictionary<string, Character>();
		playerKillList = new Dictionary<string, Character>();
		enemyKillList = new Dictionary<string, Character>();

        playerSummonCount = 0;
        enemySummonCount = 0;
    }

    public UnitCounter(string[] summonHeroKey)
    {
        restrictSummonDict = new Dictionary<string, int>();
        playerSummonDict = new Dictionary<string, int>();
        playerSpawnList = new Dictionary<string, Character>();
        enemySpawnList = new Dictionary<string, Character>();
		playerKillList = new Dictionary<string, Character>();
		enemyKillList = new Dictionary<string, Character>();

        playerSummonCount = 0;
        enemySummonCount = 0;

        this.summonHeroKey = summonHeroKey;
        SetupRestrictSummonDict();
    }

    /// <summary>
    /// Each hero key and G07, G08 and G09 are limited to one at a time. A repeated hero key makes
    /// Add throw.
    /// </summary>
    private void SetupRestrictSummonDict()
    {
        foreach (string key in summonHeroKey)
        {
            restrictSummonDict.Add(key, 1);
        }

        restrictSummonDict.Add("G07", 1);
        restrictSummonDict.Add("G08", 1);
        restrictSummonDict.Add("G09", 1);
    }
    
    /// <summary>
    /// Whether it is validate Spawn
    /// </summary>
    /// <param name="summonKey">Summon key wanna check</param>
    /// <returns>If can add return true, else return false</returns>
    public bool IsValidSpawn(string summonKey)
    {
        bool isValid = true;

        // summon key in restrict dictionary, summon key in player summon dictionary, player's specific summon key summon count greater than restrict count
        if ((restrictSummonDict.ContainsKey(summonKey) && playerSummonDict.ContainsKey(summonKey)) && (restrictSummonDict[summonKey] <= playerSummonDict[summonKey]))
        {
            isValid = false;
        }
        return isValid;
    }

    /// <summary>
    /// Add Summon to correct Dictionary : player dictionary & enemyDictionary , and Counter Plus
    /// </summary>
    /// <param name="character">Character</param>
    /// <returns>If success add return true, if failed return flase</returns>
    public bool AddSummonCounter(Character character)
    {
        if (character.UnitOwner == UnitOwner.Player)
        {
            // SummonName must be unique across the battle; Add throws on a duplicate.
            playerSpawnList.Add(character.SummonName, character);

            // Player Summon Type Counter
            if (playerSummonDict.ContainsKey(character.SummonKey))
            {
                playerSummonDict[character.SummonKey] += 1;
            }
            else
            {
                playerSummonDict.Add(character.SummonKey, 1);
            }

            playerSummonCount += 1;
        }
        else
        {
            enemySpawnList.Add(character.SummonName, character);
            enemySummonCount += 1;
        }

        return true;
    }

    /// <summary>
    /// Reduce Summon from correct Dictionary : player dictionary & enemyDictionary , and Counter Minus
    /// </summary>
    /// <param name="character">Character</param>
    /// <returns>If success reduce return true, if failed return flase</returns>
    public bool ReduceSummonCounter(Character character)
    {
        // A fallen player unit is logged as a kill by the enemy, and a fallen enemy unit as a kill
        // by the player.
        if (character.UnitOwner == UnitOwner.Player)
        {
			enemyKillList.Add(character.SummonName, character);

            // Player's specific key can reduce
            if (playerSpawnList.ContainsKey(character.SummonName))
            {
                playerSpawnList.Remove(character.SummonName);

                // Player Summon Type Counter
                if (playerSummonDict.ContainsKey(character.SummonKey))
                {
                    playerSummonDict[character.SummonKey] -= 1;

                    // If Summon Drop to 0 , Delete Summon Key from Dictionary
                    if (playerSummonDict[character.SummonKey] == 0)
                    {
                        playerSummonDict.Remove(character.SummonKey);
                    }
                }

                else
                {
                    // Reached when a live player unit has no entry in the per-key count, which
                    // means the two dictionaries have drifted apart.
                    Assertion.Assert(false, "Dead Unit " + character.SummonName + " cant find in Summon Dict");
                }
            }
        }
        else
        {
			playerKillList.Add(character.SummonName, character);
            if (enemySpawnList.ContainsKey(character.SummonName))
            {
                enemySpawnList.Remove(character.SummonName);
            }
        }

        return true;
    }
    
    /// <summary>
    /// Compare UnitOwner, UnitCount level ,return the perfectPvpAward
    /// </summary>
    /// <param name="unitowner">UnitOwner</param>
    /// <returns>Return perfect Pvp Award Count</returns>
    public int CalculatePVPAward(UnitOwner unitOwner)
    {
        // 0 - Player ; 1 - Enemy
		List<int> killList = new List<int>();
        int count = 0;

        foreach (KeyValuePair<string, Character> srcPair in playerKillList)
        {
            count += 1;
        }

		killList.Add(count);
        count = 0;

        foreach (KeyValuePair<string, Character> srcPair in enemyKillList)
        {
            count += 1;
        }

		killList.Add(count);


		if (unitOwner == UnitOwner.Player)
		{
			return Math.Max(0, killList[0] - killList[1]);
		}
		else
		{
			return Math.Max(0, killList[1] - killList[0]);
		}
	}
}
