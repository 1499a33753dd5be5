/*
 * Spawns pooled coins that carry a value shown on their label and are launched by a force; a coin
 * can also show that same label as floating text at its position.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    [SerializeField] Rigidbody2D rigidBody = null;
    [SerializeField] TMPro.TextMeshPro coinValueText = null;
    public int coinValue = 1;

    public static CoinController Spawn (Vector2 force, int coinValue, Vector3 position)
    {
        GameObject go = ResourceManager.Instance.coinPool.Fetch(position, Quaternion.identity);
        CoinController controller = go.GetComponent<CoinController>();

        // A pooled body may still carry velocity from its last use, so it is cleared first.
        controller.rigidBody.velocity = Vector2.zero;
        controller.rigidBody.AddForce(force);
        // Value and label are set together, so the floating text copied from the label matches the
        // value that Cannon adds.
        controller.coinValue = coinValue;
        controller.coinValueText.text = coinValue.ToString();

        return controller;
    }

    public void ShowFloatingText ()
    {
        GameObject go = ResourceManager.Instance.coinFloatingTextPool.Fetch(this.transform.position, Quaternion.identity);
        TMPro.TextMeshPro textMeshPro = go.GetComponentInChildren<TMPro.TextMeshPro>();
        textMeshPro.text = coinValueText.text;
    }
}
