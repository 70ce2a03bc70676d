/*
 * Loads the scene at build index 1 when LoadNextScene is called.
 */
using UnityEngine;

public class SplashScreenController : MonoBehaviour {

    public void LoadNextScene()
    {
        Application.LoadLevel(1);
    }
}
