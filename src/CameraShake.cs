using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the holder of the main camera around its rest position, dying away over duration.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField] float duration = 0.25f;

    private Vector3 restPosition;

    private static CameraShake instance;

    public static CameraShake Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        restPosition = transform.localPosition;
    }

    public void Shake(float amount)
    {
        // A new shake replaces the one running, starting again from the rest position.
        StopAllCoroutines();
        StartCoroutine(DoShake(amount));
    }

    IEnumerator DoShake(float amount)
    {
        float timeLeft = duration;
        while (timeLeft > 0)
        {
            transform.localPosition = restPosition + (Vector3)(Random.insideUnitCircle * amount * timeLeft / duration);
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        transform.localPosition = restPosition;
    }
}
