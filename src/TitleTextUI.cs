/*
 * Shows the next level number: a stored level of 4 reads Level 5.
 */
using TMPro;
using UnityEngine;

public class TitleTextUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;

    private void Start()
    {
        levelText.text = "Level " + (PersistantData.Instance.currentLevel + 1);
    }
}
