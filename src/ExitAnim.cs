/*
 * Base for exit animations: zero duration and no action by default.
 */
using UnityEngine;

public class ExitAnim : MonoBehaviour
{
    public virtual float GetTransitionTime()
    {
        return 0f;
    }

    public virtual void DoExitAnim()
    {
    }
}
