/*
 * Keeps the offline earnings upgrade panel current every frame: it prints the multiplier and
 * upgrade cost, and makes the upgrade button usable and eye-catching only while the player's coins
 * cover the cost.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfflineEarningsTab : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI statsText;
    [SerializeField] private TextMeshProUGUI upgradeCostText;
    [SerializeField] private GameObject attentionGrabberIcon;
    [SerializeField] private GameObject shimmerParent;
    [SerializeField] private Button upgradeButton;

    private void Update()
    {
        // A multiplier of 1.25 prints as 125%.
        statsText.text = Mathf.RoundToInt(PersistantData.Instance.GetOfflineEarningMultiplier() * 100f).ToString() +
                         "%";
        upgradeCostText.text = PersistantData.Instance.GetOfflineEarningMultiplierUpgradeCost().ToString();

        if (PersistantData.Instance.coins >= PersistantData.Instance.GetOfflineEarningMultiplierUpgradeCost())
        {
            // The icon's active state records which highlight state is on, so the icon, shimmer
            // and animation are toggled only when affordability changes, not every frame.
            if (!attentionGrabberIcon.activeInHierarchy)
            {
                attentionGrabberIcon.SetActive(true);
                shimmerParent.SetActive(true);
                upgradeButton.GetComponent<Animation>().enabled = true;
            }

            upgradeButton.interactable = true;
        }
        else
        {
            if (attentionGrabberIcon.activeInHierarchy)
            {
                attentionGrabberIcon.SetActive(false);
                shimmerParent.SetActive(false);
                upgradeButton.GetComponent<Animation>().enabled = false;
            }

            upgradeButton.interactable = false;
        }
    }
}
