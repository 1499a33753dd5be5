/*
 * Plays its animation each time it is enabled, then deactivates itself after the clip's length in
 * real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    Animation anim;

    void OnEnable ()
    {
        anim = GetComponent<Animation>();
        anim.Play();

        StartCoroutine(DisableAfterTime(anim.clip.length));
    }

    IEnumerator DisableAfterTime (float time)
    {
        yield return new WaitForSecondsRealtime(time);

        this.gameObject.SetActive(false);
    }
}
