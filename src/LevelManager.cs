/*
 * Runs one level. It picks a LevelData by cycling currentLevel over firstLevels and starts a
 * delayed spawn coroutine for each SpawnData, tracking pending spawns in activeCoroutines. Each
 * frame Update asks IsCurrentLevelFinished, which is true once no spawn is pending and the
 * BallManager reports no active balls. It then records the win in PersistantData and opens the
 * cleared screen through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public List<SpawnData> spawnData;
    public int NumberOfBalls { get; set; }
    public float MaxHitPoints { get; set; }
}

public class LevelManager : MonoBehaviour
{
    public List<LevelData> firstLevels;            

    private int ballsDestroyed = 0;

    private Dictionary<int, Coroutine> activeCoroutines = new Dictionary<int, Coroutine>();

    /// <summary>
    /// Levels wrap around firstLevels: currentLevel 7 with five entries plays entry 2.
    /// </summary>
    private int levelIndex
    {
        get
        {
            return PersistantData.Instance.currentLevel % firstLevels.Count;
        }
    }

    public float hitPointMultiplier
    {
        get
        {
            // Example: currentLevel 4, startingBulletsPerSecond 5 and a stored hitPointMultiplier
            // of 1 give sqrt(9) × 6 / 8 = 2.25.
            return Mathf.Sqrt(PersistantData.Instance.currentLevel + PersistantData.Instance.startingBulletsPerSecond) * (PersistantData.Instance.startingBulletsPerSecond + PersistantData.Instance.hitPointMultiplier) / 8.0f;
        }
    }

    

    private void Start()
    {
        StartCurrentLevel();
    }

    void Update()
    {
        // GotoLevelClearedScreen sets GameOver, which keeps this from firing again on later
        // frames.
        if (!GameManager.Instance.GameOver && IsCurrentLevelFinished())
        {
            PersistantData.Instance.OnClearedLevel();
            GameManager.Instance.GotoLevelClearedScreen();
        }
    }

    public void StartCurrentLevel()
    {
        float multiplier = hitPointMultiplier;

        // Each entry is removed when its spawn fires, so a non-empty dictionary means spawns are
        // still pending. A level with no spawn data finishes at once.
        activeCoroutines = new Dictionary<int, Coroutine>();

        LevelData data = firstLevels[levelIndex];
        for (int i = 0; i < data.spawnData.Count; i++)
        {
            activeCoroutines.Add(i, StartCoroutine(SpawnLevelData(i, data.spawnData[i])));
            if (data.spawnData[i].hitCount * multiplier > data.MaxHitPoints)
            {
                data.MaxHitPoints = data.spawnData[i].hitCount * multiplier;
            }

            // Ball counts per spawn level are 1, 3, 7 and 15 (2^(level+1) − 1); any other level
            // adds nothing.
            if (data.spawnData[i].level == 0)
            {
                data.NumberOfBalls++;
            }
            else if (data.spawnData[i].level == 1)
            {
                data.NumberOfBalls += 3;
            }
            else if (data.spawnData[i].level == 2)
            {
                data.NumberOfBalls += 7;
            }
            else if (data.spawnData[i].level == 3)
            {
                data.NumberOfBalls += 15;
            }
        }
    }
		
    IEnumerator SpawnLevelData(int index, SpawnData spawnData)
    {
        yield return new WaitForSeconds(spawnData.time);
        activeCoroutines.Remove(index);

        Vector3 spawnPoint = GameManager.Instance.rightSpawnPoint.position;
        Vector2 force = new Vector2(-100, 150);
        // Half the spawns come from the left, with the horizontal force mirrored to (100, 150).
        if (Random.Range(0, 100) < 50)
        {
            spawnPoint = GameManager.Instance.leftSpawnPoint.position;
            force.x *= -1;
        }
        // Hit points use the multiplier at spawn time, not the value StartCurrentLevel used for
        // MaxHitPoints.
        BallController.Spawn(force, spawnData.level, spawnData.hitCount * hitPointMultiplier, spawnPoint);
    }

    public void OnBallDestroyed()
    {
        ballsDestroyed++;
    }

    public float GetThreatPercent(float hitPoints)
    {
        LevelData data = firstLevels[levelIndex];
        // Example: 9 hit points against a MaxHitPoints of 18 gives 0.5.
        return hitPoints / data.MaxHitPoints;
    }

    

    public float GetCurrentLevelProgress()
    {
        // Three of seven balls destroyed gives about 0.43; with NumberOfBalls at 0, the float
        // division yields infinity or NaN instead of throwing.
        return (float)ballsDestroyed / firstLevels[levelIndex].NumberOfBalls;
    }

    public bool IsCurrentLevelFinished()
    {
        if (activeCoroutines.Count > 0)
        {
            return false;
        }
        if (GameManager.Instance.ballManager.GetNumberOfActiveBalls() > 0)
        {
            return false;
        }
        return true;
    }
}
