/*
 * Loads the main game scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("BouncyBallBlast");
    }
}
