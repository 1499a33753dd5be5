/*
 * Closes its dialog a set number of real-time seconds after each enable, unaffected by time scale;
 * objects without a DialogBoxCloser are left open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitThenCloseDialogBox : MonoBehaviour
{
    [SerializeField] private float time;

    private void OnEnable()
    {
        StartCoroutine(WaitSecondsThenClose(time));
    }

    private IEnumerator WaitSecondsThenClose(float _time)
    {
        yield return new WaitForSecondsRealtime(_time);
        var dialogBoxCloser = GetComponent<DialogBoxCloser>();
        if (dialogBoxCloser != null) dialogBoxCloser.Close();
    }
}
