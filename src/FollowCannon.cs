/*
 * Each frame, after updates, places this object on the cannon's muzzle point whenever GameManager
 * and its cannon reference exist.
 */
using UnityEngine;

public class FollowCannon : MonoBehaviour
{
    // Update is called once per frame
    public void LateUpdate ()
    {
        if (GameManager.Instance && GameManager.Instance.cannonRef != null) 
        {
            this.transform.position = GameManager.Instance.cannonRef.muzzleFlashTransform.position;
        }
    }
}
