/*
 * Redraws the fire-rate upgrade tab every frame: the bullets per second, the cost, and the
 * affordability highlight. The icon, the shimmer and the button Animation are toggled only when
 * the icon's active state disagrees with affordability, while interactable is set each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FireSpeedTab : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI statsText;
    [SerializeField] private TextMeshProUGUI upgradeCostText;
    [SerializeField] private GameObject attentionGrabberIcon;
    [SerializeField] private GameObject shimmerParent;
    [SerializeField] private Button upgradeButton;

    void Update()
    {
        // The cast truncates rather than rounds, so 2.9 bullets per second shows as "2 BPS".
        statsText.text = ((int)PersistantData.Instance.GetBulletsPerSecond()).ToString() + " BPS";
        upgradeCostText.text = PersistantData.Instance.GetBulletsPerSecondUpgradeCost().ToString();

        // Holding exactly the cost counts as affordable.
        if (PersistantData.Instance.coins >= PersistantData.Instance.GetBulletsPerSecondUpgradeCost())
        {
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
