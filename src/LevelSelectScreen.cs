/*
 * Switches the level select camera on while this screen is enabled and off when it is disabled,
 * and shows how many skin buttons are unlocked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI unlockNumbersText;
    [SerializeField] private Camera levelSelectCamera;

    private SkinsButton[] skinsButtons;

    private void Awake()
    {
        skinsButtons = GetComponentsInChildren<SkinsButton>();
    }

    private void OnEnable()
    {
        levelSelectCamera.gameObject.SetActive(true);

        // Counts buttons whose last computed progress reached 1; with 12 of 20 done the text reads
        // 12/20.
        var unlocked = 0;
        for (var i = 0u; i < skinsButtons.Length; i++)
            if (skinsButtons[i].progress >= 1f)
                unlocked++;

        unlockNumbersText.text = unlocked + "/" + skinsButtons.Length;
    }

    private void OnDisable()
    {
        levelSelectCamera.gameObject.SetActive(false);
    }
}
