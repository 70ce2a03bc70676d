using UnityEngine;

/*
 * EndGameForwarder loads MainMenu when method is called.
 */
public class EndGameForwarder : MonoBehaviour {
  
    public void EndGameYo() {
        // This needs a scene named "MainMenu" in the build settings.
        Application.LoadLevel("MainMenu");
    }

    public void OnGUI() {
    }
    
}
