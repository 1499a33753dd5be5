using UnityEngine;

/// <summary>
/// Sits on a level background, which shows only once its achievement is unlocked.
/// </summary>
public class Unlockable : MonoBehaviour
{
    public EAchievementType unlockOnAchievement;
    public Sprite icon;
}
