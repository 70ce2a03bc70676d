/*
 * Finds the child named GameOverText on start and sets its local x to 0.35 times the screen aspect
 * ratio; at 1920×1080 that gives about 0.62.
 */
using UnityEngine;

public class GameOverScreenRoot : MonoBehaviour {

    private GameObject gameOver;

    void Start()
    {
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();

        foreach (Transform t in children)
        {
            if (t.name == "GameOverText")
            {
                gameOver = t.gameObject;
            }
        }

        float ratio = (float)Screen.width / Screen.height;

        gameOver.transform.localPosition = new Vector3(0.35f * ratio, 0f, 0f);
    }

    void Update()
    {

    }
}
