using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, on a fresh PlayerPrefs file, and plays it as a player
/// would: frames, the pointer, clicks and focus.
/// </summary>
public static class Play
{
    public static StringWriter Log;

    /// <summary>A first start on a PlayerPrefs file holding these lines.</summary>
    public static void Boot(params string[] prefs)
    {
        string path = Path.Combine(Path.GetTempPath(), "bbb-prefs-" + Guid.NewGuid() + ".txt");
        File.WriteAllLines(path, prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", path);
        Restart();
    }

    /// <summary>The app starts again in a new process: only the PlayerPrefs file is kept.</summary>
    public static void Restart()
    {
        Engine.Reset();
        typeof(PersistantData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GameManager.instanceCtr = 0;
        BallController.instanceCtr = 0;
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.Start();
        Frames(3);
    }

    /// <summary>A PlayerPrefs line holding the time that many hours ago, as the scripts save it.</summary>
    public static string HoursAgo(string key, double hours)
    {
        return key + " string " + DateTime.Now.AddHours(-hours).ToBinary();
    }

    public static int Count(string text)
    {
        return Log.ToString().Split(text).Length - 1;
    }

    public static string Do(string command)
    {
        return Host.Do(command);
    }

    public static void Frames(int count)
    {
        Host.Do("frames " + count);
    }

    public static string Screen
    {
        get { return Host.Screen(); }
    }

    public static PersistantData Data
    {
        get { return PersistantData.Instance; }
    }

    public static BallController[] Balls
    {
        get { return Engine.Live<BallController>().Where(b => b.gameObject.activeInHierarchy).ToArray(); }
    }

    public static GameObject Active(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>Frames until the condition holds, at most limit; true if it held.</summary>
    public static bool Until(Func<bool> condition, int limit = 3600)
    {
        for (int i = 0; i < limit; i++)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
        }
        return condition();
    }

    /// <summary>Clicks Play and waits for the first ball.</summary>
    public static BallController StartLevel()
    {
        Do("click Play");
        Until(() => Balls.Length > 0);
        return Balls[0];
    }

    /// <summary>Holds the pointer under the lowest coin until the coins have risen by gain.</summary>
    public static bool ChaseCoins(int gain, int limit = 1200)
    {
        int target = Data.coins + gain;
        return Until(() =>
        {
            CoinController coin = Engine.Live<CoinController>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.transform.position.y).FirstOrDefault();
            if (coin != null)
            {
                Do("press " + coin.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return Data.coins >= target;
        }, limit);
    }

    /// <summary>
    /// Holds the pointer under the lowest ball, aimed where it will be when the bullets reach it,
    /// until the level is cleared or lost.
    /// </summary>
    public static bool ClearLevel(int limit = 3600)
    {
        return Until(() =>
        {
            if (GameManager.Instance.GameOver)
            {
                Do("release");
                return true;
            }
            BallController ball = Balls.OrderBy(b => b.transform.position.y).FirstOrDefault();
            if (ball != null)
            {
                Vector3 p = ball.transform.position;
                Vector2 v = ball.GetComponent<Rigidbody2D>().velocity;
                float r = 0.5f * ball.transform.localScale.x;
                float drop = p.y - (-3.1f + r);
                float landing = drop < 0f ? 0f : (v.y + (float)Math.Sqrt(v.y * v.y + 2f * 9.81f * drop)) / 9.81f;
                float landingX = p.x + v.x * landing;
                float x = p.x + v.x * (p.y + 3f) / 10f;
                if (landing < 0.5f && Math.Abs(landingX - GameManager.Instance.cannonRef.transform.position.x) < r + 1f)
                {
                    x = landingX > 0f ? landingX - r - 1.5f : landingX + r + 1.5f;
                }
                Do("press " + x.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return false;
        }, limit) && Active("LevelCleared") != null;
    }
}
