/*
 * Keeps player progress, upgrades and currency in a lazily created singleton that lives outside
 * any scene, loading its values from PlayerPrefs on first access. Mutating methods update a field
 * and write the matching PlayerPrefs key, and most then raise the related delegate so listeners
 * such as GameManager can react. Upgrade purchases check the coin balance, spend through AddCoins,
 * and raise a level or multiplier that feeds the getters for bullets, coins, damage and offline
 * earnings. Win and loss handlers adjust hitPointMultiplier, and stored timestamps drive away
 * rewards, rating prompts and the consecutive-day count.
 */
using UnityEngine;
using System;


public class PersistantData
{
    private static PersistantData _instance;

    public delegate void CoinsUpdatedDelegateDelegate(int numCoins);
    public CoinsUpdatedDelegateDelegate OnCoinsUpdated;

    public delegate void ConsecutiveDaysUpdatedDelegate(int numDays);
    public ConsecutiveDaysUpdatedDelegate OnConsecutiveDaysUpdated;

    public delegate void GamesPlayedUpdatedDelegate(int numGames);
    public GamesPlayedUpdatedDelegate OnGamesPlayedUpdated;

    public delegate void FireSpeedUpgradedDelegate(float bulletsPerSecond);    
    public FireSpeedUpgradedDelegate OnFireSpeedUpgraded;

    public delegate void BallBlastedDelegate(int numberOfBallsBlasted);
    public BallBlastedDelegate OnBallBlasted;

    public delegate void PassedLevelDelegate(int currentLevel);
    public PassedLevelDelegate OnPassedLevel;

    /// <summary>
    /// These initializers match the defaults LoadPlayerPrefs uses; fields it does not load, such as
    /// the starting rates and base costs, are never saved.
    /// </summary>
    public int currentLevel = 0;
    public int coins = 300;

    public int consecutiveWins = 0;
    public int consecutiveLosses = 0;

    public float hitPointMultiplier = 1.0f;

    public int bulletPerSecondUpgradeCost = 50;
    public float startingBulletsPerSecond = 5;
    public int bulletsPerSecondLevel = 1;

    public int numberOfCoinsToSpawnCost = 50;
    public float startingNumberOfCoinsToSpawn = 3.5f;
    public float numberOfCoinsToSpawnMultiplier = 1f;

    public int damageLevelCost = 50;
    public float startingDamage = 1;
    public int damageLevel = 1;

    public float maxOfflineEarningHours = 4;
    public int offlineEarningMultiplierCost = 50;
    public float startingOfflineEarningsPerHour = 200;
    public float offlineEarningMultiplier = 1.0f;

    public static PersistantData Instance
    {
        get
        {
            if (_instance == null)
            {
                // Loading happens only here, so the fields reflect PlayerPrefs as of the first
                // Instance access.
                _instance = new PersistantData();
                _instance.LoadPlayerPrefs();
            }
            return _instance;
        }
    }

    public void AddCoins(int numCoins)
    {
        // Spending passes a negative amount, and listeners receive the signed change rather than
        // the new balance.
        coins += numCoins;
        PlayerPrefs.SetInt("coins", coins);
        if (OnCoinsUpdated != null)
        {
            OnCoinsUpdated(numCoins);
        }
    }

    public void OnFailedLevel()
    {
        consecutiveWins = 0;
        consecutiveLosses++;
        // A single loss only ends the win streak and leaves difficulty unchanged.
        if (consecutiveLosses > 1)
        {
            // Difficulty eases with repeated losses. The second loss in a row subtracts 0.12 × 2 ×
            // 1 = 0.24, and the third subtracts 0.54. The value stops at 0, so balls keep their hit
            // points.
            hitPointMultiplier = Mathf.Max(0f, hitPointMultiplier - 0.12f * consecutiveLosses * (consecutiveLosses / 2.0f));
        }
        PlayerPrefs.SetInt("consecutiveWins", consecutiveWins);
        PlayerPrefs.SetInt("consecutiveLosses", consecutiveLosses);
        PlayerPrefs.SetFloat("hitPointMultiplier", hitPointMultiplier);
        // Games played counts both outcomes; OnClearedLevel increments it the same way.
        PlayerPrefs.SetInt("gamesPlayed", PlayerPrefs.GetInt("gamesPlayed", 0) + 1);

        if (OnGamesPlayedUpdated != null)
        {
            OnGamesPlayedUpdated(PlayerPrefs.GetInt("gamesPlayed"));
        }
    }

    public void OnClearedLevel()
    {
        consecutiveWins++;
        consecutiveLosses = 0;
        if (consecutiveWins > 1)
        {
            // The first win in a row adds only 1.2. The second adds 0.12 × 2 × 1 = 0.24 plus 1.2,
            // so 1.44, and the third adds 0.54 plus 1.2.
            hitPointMultiplier += 0.12f * consecutiveWins * (consecutiveWins / 2.0f);
        }
        hitPointMultiplier += 1.2f;
        currentLevel++;

        PlayerPrefs.SetInt("consecutiveWins", consecutiveWins);        
        PlayerPrefs.SetInt("consecutiveLosses", consecutiveLosses);
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.SetFloat("hitPointMultiplier", hitPointMultiplier);        
        PlayerPrefs.SetInt("gamesPlayed", PlayerPrefs.GetInt("gamesPlayed", 0) + 1);

        if (OnGamesPlayedUpdated != null)
        {
            OnGamesPlayedUpdated(PlayerPrefs.GetInt("gamesPlayed"));
        }

        if (OnPassedLevel != null)
        {
            OnPassedLevel(currentLevel);
        }
    }

    public void OnScoreUpdated()
    {        
        int currentScore = GameManager.Instance.Score;
        // Only a new high is written; lower scores leave bestScore as it is.
        if(PlayerPrefs.GetInt("bestScore", 0) < currentScore)
        {
            PlayerPrefs.SetInt("bestScore", currentScore);
        }      
    }

    public int GetBestScore()
    {
        return PlayerPrefs.GetInt("bestScore", 0);
    }

    public int GetGamesPlayed()
    {
        return PlayerPrefs.GetInt("gamesPlayed", 0);
    }    

    public void BallBlasted()
    {
        // The count lives only in PlayerPrefs, so it is read, incremented and written back on
        // every call.
        int numBalls = GetNumberOfBallsBlasted();
        numBalls++;
        PlayerPrefs.SetInt("numberOfBallBlasted", numBalls);

        if (OnBallBlasted != null)
        {
            OnBallBlasted(GetNumberOfBallsBlasted());
        }
    }

    public int GetNumberOfBallsBlasted()
    {
        return PlayerPrefs.GetInt("numberOfBallBlasted", 0);
    }

    int GetConsecutiveDaysPlayed()
    {
        // Defaults to 1, so the first day played already counts.
        return PlayerPrefs.GetInt("numberOfConsecutiveDaysPlayed", 1);
    }

    public int GetMaxConsecutiveDaysPlayed()
    {
        return PlayerPrefs.GetInt("maxNumberOfConsecutiveDaysPlayed", 1);
    }

    void SetConsecutiveDaysPlayed(int numberOfConsecutiveDaysPlayed)
    {
        PlayerPrefs.SetInt("numberOfConsecutiveDaysPlayed", numberOfConsecutiveDaysPlayed);
        // The maximum only rises; a reset to 1 leaves it intact.
        if (numberOfConsecutiveDaysPlayed > GetMaxConsecutiveDaysPlayed())
        {
            PlayerPrefs.SetInt("maxNumberOfConsecutiveDaysPlayed", numberOfConsecutiveDaysPlayed);
        }

        if (OnConsecutiveDaysUpdated != null)
        {
            OnConsecutiveDaysUpdated(numberOfConsecutiveDaysPlayed);
        }
    }   

    public int GetNumberOfCannonsUnlocked()
    {
        return 1;
    }

    public float GetBulletsPerSecond()
    {
        // With the defaults this starts at 5 + 1 = 6 and rises by one per upgrade.
        return startingBulletsPerSecond + bulletsPerSecondLevel;
    }

    public float GetBulletsPerSecondMultiplier()
    {
        return 1 + bulletsPerSecondLevel * 0.1f;
    }

    public int GetBulletsPerSecondUpgradeCost()
    {
        // The cast truncates. At level 1 the cost is 50 × 1.1, or 55, and each further level adds
        // about 5.
        return (int)(bulletPerSecondUpgradeCost * GetBulletsPerSecondMultiplier());
    }

    public void IncreaseRateOfFire()
    {
        // Without enough coins nothing changes and no event fires.
        if (coins >= GetBulletsPerSecondUpgradeCost())
        {
            AddCoins(-(GetBulletsPerSecondUpgradeCost()));
            bulletsPerSecondLevel++;
            PlayerPrefs.SetInt("bulletsPerSecondLevel", bulletsPerSecondLevel);

            if (OnFireSpeedUpgraded != null)
            {
                OnFireSpeedUpgraded(GetBulletsPerSecond());
            }
        }
    }

    public float GetNumberOfCoinsToSpawnMultiplier()
    {
        return numberOfCoinsToSpawnMultiplier;
    }

    public float GetNumberOfCoinsToSpawn()
    {
        return startingNumberOfCoinsToSpawn * numberOfCoinsToSpawnMultiplier;
    }

    public int GetNumberOfCoinsToSpawnUpgradeCost()
    {
        return (int)(numberOfCoinsToSpawnCost * numberOfCoinsToSpawnMultiplier);
    }

    public void IncreaseNumberOfCoinsToSpawn(float percent)
    {
        if (coins >= GetNumberOfCoinsToSpawnUpgradeCost())
        {
            AddCoins(-GetNumberOfCoinsToSpawnUpgradeCost());
            // The percent is added to the multiplier, not compounded: 0.1 takes 1 to 1.1, raising
            // coins spawned from 3.5 to 3.85 and the next cost from 50 to about 55.
            numberOfCoinsToSpawnMultiplier += percent;
            PlayerPrefs.SetFloat("numberOfCoinsToSpawnMultiplier", numberOfCoinsToSpawnMultiplier);
        }
    }

    public float GetBulletDamage()
    {
        // With the defaults, 1 × (1 + 1 × 0.1) = 1.1 damage per bullet.
        return startingDamage * GetDamageMultiplier();
    }

    public float GetDamageMultiplier()
    {
        return 1 + damageLevel*0.1f;
    }

    public int GetDamageLevelUpgradeCost()
    {
        return (int)(damageLevelCost* GetDamageMultiplier());
    }

    

    public void IncreaseDamageLevel()
    {
        if (coins >= GetDamageLevelUpgradeCost())
        {
            AddCoins(-GetDamageLevelUpgradeCost());
            damageLevel++;
            PlayerPrefs.SetInt("damageLevel", damageLevel);
        }
    }

    public float GetOfflineEarningsPerHour()
    {
        return startingOfflineEarningsPerHour * offlineEarningMultiplier;
    }

    public float GetOfflineEarningMultiplier()
    {
        return offlineEarningMultiplier;
    }

    public int GetOfflineEarningMultiplierUpgradeCost()
    {
        return (int)(offlineEarningMultiplierCost * offlineEarningMultiplier);
    }

    public void IncreaseOfflineEarningMultiplier(float percent)
    {
        // The cost is read once and used for both the check and the charge.
        int upgradeCost = GetOfflineEarningMultiplierUpgradeCost();
        if (coins >= upgradeCost)
        {
            AddCoins(-upgradeCost);
            offlineEarningMultiplier += percent;
            PlayerPrefs.SetFloat("offlineEarningMultiplier", offlineEarningMultiplier);
        }
    }

    public void SetLastActiveTime()
    {
        // PlayerPrefs has no 64-bit setter, so the DateTime.ToBinary value, which keeps the
        // local-time kind, is stored as a string and parsed back with Convert.ToInt64.
        PlayerPrefs.SetString("lastActiveTime", System.DateTime.Now.ToBinary().ToString());
    }

    public float GetHoursSinceLastActive()
    {
        if (!PlayerPrefs.HasKey("lastActiveTime"))
        {
            // With no stored time the result is zero hours, so a first launch never counts as time
            // away.
            return 0;
        }

        long tempBinary = Convert.ToInt64(PlayerPrefs.GetString("lastActiveTime"));
        DateTime oldDate = DateTime.FromBinary(tempBinary);
        
        // If the clock was moved back, the result is negative.
        TimeSpan difference = System.DateTime.Now.Subtract(oldDate);
        double hoursElapsed = difference.TotalHours;

        if (hoursElapsed > float.MaxValue)
        {
            hoursElapsed = float.MaxValue;
        }

        return (float)hoursElapsed;
    }

    public void SetLastRatingScreenTime()
    {
        PlayerPrefs.SetString("lastRatingScreenTime", System.DateTime.Now.ToBinary().ToString());
    }

    public float GetHoursSinceLastRatingScreen()
    {
        if (!PlayerPrefs.HasKey("lastRatingScreenTime"))
        {
            // A missing timestamp reads as 100 hours, which clears the 16-hour gate in
            // GameManager.ShouldShowAppRating.
            return 100;
        }

        long tempBinary = Convert.ToInt64(PlayerPrefs.GetString("lastRatingScreenTime"));
        DateTime oldDate = DateTime.FromBinary(tempBinary);

        TimeSpan difference = System.DateTime.Now.Subtract(oldDate);
        double hoursElapsed = difference.TotalHours;

        if (hoursElapsed > float.MaxValue)
        {
            hoursElapsed = float.MaxValue;
        }

        return (float)hoursElapsed;
    }

    private void LoadPlayerPrefs()
    {        
        bulletsPerSecondLevel = PlayerPrefs.GetInt("bulletsPerSecondLevel", 1);
        numberOfCoinsToSpawnMultiplier = PlayerPrefs.GetFloat("numberOfCoinsToSpawnMultiplier", 1);
        damageLevel = PlayerPrefs.GetInt("damageLevel", 1);
        offlineEarningMultiplier = PlayerPrefs.GetFloat("offlineEarningMultiplier", 1);

        coins = PlayerPrefs.GetInt("coins", 300);
        currentLevel = PlayerPrefs.GetInt("currentLevel", 0);
        hitPointMultiplier = PlayerPrefs.GetFloat("hitPointMultiplier", 1);
        consecutiveWins = PlayerPrefs.GetInt("consecutiveWins", 0);
        consecutiveLosses = PlayerPrefs.GetInt("consecutiveLosses", 0);        

        // When this runs inside the Instance getter, the new object has no listeners yet, so
        // OnConsecutiveDaysUpdated reaches nobody, though the stored count still changes.
        CalculateConsecutiveDaysPlayed();
    }

    public void CalculateConsecutiveDaysPlayed()
    {        
        // The first run only plants the marker; the day count keeps its default of 1.
        if (!PlayerPrefs.HasKey("consecutiveDateMarker"))
        {
            PlayerPrefs.SetString("consecutiveDateMarker", System.DateTime.Now.ToBinary().ToString());            
            return;
        }
        
        long tempBinary = Convert.ToInt64(PlayerPrefs.GetString("consecutiveDateMarker"));
        DateTime oldDate = DateTime.FromBinary(tempBinary);

        TimeSpan difference = System.DateTime.Now.Subtract(oldDate);
        double dateDiff = difference.TotalDays;        

        // Within half a day the marker stays put, so several short sessions measure from the same
        // start. A return 1 day after the marker adds one day; after 2 days the count resets to 1.
        if (dateDiff <= 0.5)
        {
            //quitting and comming back within a few hours, no update needed
        }
        else if (dateDiff <= 1.75)
        {
            //if the game is NOT dormant for more than 1.75 days, then count as consecutive play days
            int updatedDays = GetConsecutiveDaysPlayed() + 1;
            SetConsecutiveDaysPlayed(updatedDays);

            //set new marker
            PlayerPrefs.SetString("consecutiveDateMarker", System.DateTime.Now.ToBinary().ToString());            
        }
        else
        {
            //if the game IS dormant for more than 1.75 days, then reset consecutive count
            SetConsecutiveDaysPlayed(1);

            //set new marker
            PlayerPrefs.SetString("consecutiveDateMarker", System.DateTime.Now.ToBinary().ToString());            
        }
    }

    public void ResetPlayerPrefs()
    {
        // Clearing every key and reloading restores the defaults on this same instance, so
        // existing delegate subscribers stay attached, and the day marker is planted afresh.
        PlayerPrefs.DeleteAll();
        LoadPlayerPrefs();
    }
}
