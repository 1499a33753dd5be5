/*
 * At start, shows level progress as a whole percent, rounded down: 0.876 reads 87% Complete.
 */
using TMPro;
using UnityEngine;

public class PercentCompleteUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI percentCompleteText;

    private void Start()
    {
        percentCompleteText.text =
            Mathf.FloorToInt(GameManager.Instance.levelManagerRef.GetCurrentLevelProgress() * 100f) + "% Complete";
    }
}
