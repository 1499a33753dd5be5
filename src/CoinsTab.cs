/*
 * Redraws the coin-spawn upgrade tab every frame from PersistantData: the multiplier as a
 * percentage, the upgrade cost, and whether the player can afford it. The attention icon's active
 * state acts as the remembered state, so the icon, the shimmer and the button's Animation are
 * switched only when affordability changes. The button's interactable flag is set on every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinsTab : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI statsText;
    [SerializeField] private TextMeshProUGUI upgradeCostText;
    [SerializeField] private GameObject attentionGrabberIcon;
    [SerializeField] private GameObject shimmerParent;
    [SerializeField] private Button upgradeButton;

    void Update()
    {
        // The multiplier is scaled to a rounded percentage, so 1.25 shows as "125%".
        statsText.text = Mathf.RoundToInt(PersistantData.Instance.GetNumberOfCoinsToSpawnMultiplier() * 100).ToString() + "%";
        upgradeCostText.text = PersistantData.Instance.GetNumberOfCoinsToSpawnUpgradeCost().ToString();

        // Having exactly the cost counts as affordable.
        if (PersistantData.Instance.coins >= PersistantData.Instance.GetNumberOfCoinsToSpawnUpgradeCost())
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
