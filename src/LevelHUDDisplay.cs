/*
 * Shows the current and next level numbers and fills the progress bar from the level manager every
 * frame. It bobbles when progress grows, and it colours the next-level image like the bar once the
 * bar is full.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelHUDDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI thisLevelText;
    [SerializeField] private TextMeshProUGUI nextLevelText;
    [SerializeField] private Image progressBar;
    [SerializeField] private Image progressBarBG;
    [SerializeField] private Image nextLevelImage;
    [SerializeField] private bool showPreviousLevelText;
    private Bobble booble;

    void Start()
    {
        booble = GetComponent<Bobble>();


        // With showPreviousLevelText, currentLevel 3 shows "3" and "4". Otherwise it shows "4" and
        // "5".
        if (showPreviousLevelText)
        {
            thisLevelText.text = (PersistantData.Instance.currentLevel).ToString();
            nextLevelText.text = (PersistantData.Instance.currentLevel + 1).ToString();

        }
        else
        {
            thisLevelText.text = (PersistantData.Instance.currentLevel + 1).ToString();
            nextLevelText.text = (PersistantData.Instance.currentLevel + 2).ToString();
        }
    }

    void Update()
    {
        float oldProgressBarFillAmount = progressBar.fillAmount;
        progressBar.fillAmount = GameManager.Instance.levelManagerRef.GetCurrentLevelProgress();

        // The bobble triggers only on an increase, and only if a Bobble component was found.
        if (booble != null && progressBar.fillAmount > oldProgressBarFillAmount)
        {
            booble.StartBobble();
        }
    }

    void LateUpdate()
    {
        // A NaN fill counts as not full, so the next-level image keeps the background colour.
        if (progressBar.fillAmount < 1 || float.IsNaN(progressBar.fillAmount))
        {
            nextLevelImage.color = progressBarBG.color;

        }
        else
        {
            // Runs in LateUpdate so it sees the fill set in Update of the same frame.
            nextLevelImage.color = progressBar.color;
        }
    }
}
