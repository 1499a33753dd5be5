/*
 * On Start, moves the main camera to startPosition.y after a fixed 0.4 s. As an exit animation it
 * moves the camera back to y 0 after startDelay and reports startDelay + duration.
 */
using DG.Tweening;
using UnityEngine;

public class MoveCamera : ExitAnim
{
    [SerializeField] private  float startDelay;
    [SerializeField] private  float duration;
    [SerializeField] private Vector3 startPosition = new Vector3(0, -0.8f, -10);

    void Start()
    {
        Camera.main.transform.DOMoveY(startPosition.y, duration).SetDelay(0.4f);
    }

    public override float GetTransitionTime()
    {
        return startDelay + duration;
    }

    public override void DoExitAnim()
    {
        Camera.main.transform.DOMoveY(0, duration).SetDelay(startDelay);
    }
}
