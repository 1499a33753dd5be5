/*
 * Fills the score panel once at start with this round's score from the game manager and the stored
 * best score.
 */
using TMPro;
using UnityEngine;

public class ScorePanelUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI currentScoreText;
    [SerializeField] private TextMeshProUGUI bestScoreText;

    private void Start()
    {
        currentScoreText.text = GameManager.Instance.Score.ToString();
        bestScoreText.text = "Best Score: " + PersistantData.Instance.GetBestScore();
    }
}
