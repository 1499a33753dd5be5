using System;
using System.Globalization;
using System.Text;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of running the game: it registers the two scenes, starts with the loading
/// scene and plays the player's commands.
/// </summary>
public static class Host
{
    public static void Start()
    {
        SceneManager.Register("Loading", Scenes.BuildLoading);
        SceneManager.Register("BouncyBallBlast", Scenes.BuildGame);
        SceneManager.LoadScene("Loading");
        Engine.Frame();
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Do(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(argument); i > 0; i--)
                {
                    Engine.Frame();
                }
                return "";
            case "press":
                Input.pointerHeld = true;
                Input.pointerPosition = new Vector3(Number(argument), 0f, 0f);
                return "";
            case "release":
                Input.pointerHeld = false;
                return "";
            case "click":
                return Click(argument);
            case "drag":
                GameObject list = GameObject.Find(argument);
                ScrollRect scrollRect = list == null ? null : list.GetComponent<ScrollRect>();
                if (scrollRect == null)
                {
                    return "No scroll list " + argument;
                }
                scrollRect.Drag(Number(words[2]));
                return "";
            case "focus":
                Engine.SendToAll("OnApplicationFocus", argument == "on");
                return "";
            case "quit":
                Engine.SendToAll("OnApplicationQuit");
                return "";
            case "show":
                return Screen();
            default:
                return "Unknown command: " + command;
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null || !button.isActiveAndEnabled)
        {
            return "No button " + name;
        }
        if (!button.interactable)
        {
            return name + " can't be pressed";
        }
        button.onClick.Invoke();
        return "";
    }

    /// <summary>Each active object's text, button and progress bar, and the banner ad when one is up.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (Component c in Engine.Live<Component>())
        {
            if (!c.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (c is TMP_Text text)
            {
                screen.AppendLine(c.name + ": " + text.text);
            }
            else if (c is Button button)
            {
                screen.AppendLine("[" + c.name + "]" + (button.interactable ? "" : " (can't be pressed)"));
            }
            else if (c is Image image && image.type == Image.Type.Filled)
            {
                screen.AppendLine(c.name + ": " + (float.IsNaN(image.fillAmount) ? 0 : Mathf.RoundToInt(image.fillAmount * 100f)) + "%");
            }
        }
        if (Appodeal.bannerShown)
        {
            screen.AppendLine("(banner ad)");
        }
        return screen.ToString().TrimEnd();
    }
}
