using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is created instead of keeping a static list within BallController
/// because MonoBehaviour's OnDestroy cannot be used on classes that don't extend MonoBehaviour.
/// Care must be taken when using OnDestroy, you must make sure that all references to the 
/// object are calling the OnDestroy(). 
/// </summary>
public class BallManager : MonoBehaviour
{
    List<BallController> activeBalls = new List<BallController>();

    public void OnDestroy()
    {
        // Copies the list first, because SetActive(false) triggers OnDisable, which removes each
        // ball from activeBalls while the loop runs.
        List<GameObject> gos = new List<GameObject>();
        for (int i = 0; i < activeBalls.Count; ++i)
        {
            gos.Add(activeBalls[i].gameObject);
        }

        for (int i = 0; i < gos.Count; ++i)
        {
            gos[i].SetActive(false);
        }
    }

    public void Add(BallController ball)
    {
        activeBalls.Add(ball);
    }

    public void Remove (BallController ball)
    {
        activeBalls.Remove(ball);
    }

    public int GetNumberOfActiveBalls()
    {
        return activeBalls.Count;
    }
}
