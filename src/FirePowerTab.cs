/*
 * Redraws the damage upgrade tab every frame: the damage multiplier as a percentage, its upgrade
 * cost, and whether the player's coins cover it. The attention icon's active state decides when
 * the icon, the shimmer and the button Animation are switched, so they change only when
 * affordability flips. The button's interactable flag is written on every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FirePowerTab : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI statsText;
    [SerializeField] private TextMeshProUGUI upgradeCostText;
    [SerializeField] private GameObject attentionGrabberIcon;
    [SerializeField] private GameObject shimmerParent;
    [SerializeField] private Button upgradeButton;

    void Update()
    {
        // A multiplier of 1.5 shows as "150%" after rounding.
        statsText.text = Mathf.RoundToInt(PersistantData.Instance.GetDamageMultiplier()*100).ToString() + "%";
        upgradeCostText.text = PersistantData.Instance.GetDamageLevelUpgradeCost().ToString();

        // Coins equal to the cost enable the upgrade.
        if (PersistantData.Instance.coins >= PersistantData.Instance.GetDamageLevelUpgradeCost())
        {
            if (!attentionGrabberIcon.activeInHierarchy) {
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
