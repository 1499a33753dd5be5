using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPopup : MonoBehaviour
{
    public Image unlockedIcon;
    public TextMeshProUGUI achievementText;
}
