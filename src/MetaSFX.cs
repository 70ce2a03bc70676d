/*
 * Keeps the game's music and state sounds on one object, created on first use of Instance, whose
 * Awake adds a Jukebox and one source per sound from sfx/meta. Pause, game over and level end set
 * gameStopped, and the main menu and unpause clear it. Pausing only lowers the music, while game
 * over and level end stop it.
 */
using UnityEngine;

/// <summary>
/// Music and the sounds of the game's state: menu, pause, game over and level end. While the game
/// is stopped (paused, over or ended), damage and astronaut sounds stay quiet.
/// </summary>
public class MetaSFX : MonoBehaviour
{
	static MetaSFX instance;
	
	public bool gameStopped;
	public Jukebox jukebox;
	
	AudioSource menuExitSound;
	AudioSource pauseSound;
	AudioSource unpauseSound;
	AudioSource gameOverSound;
	AudioSource endLevelSound;
	
	public static MetaSFX Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "MetaSFX";
				instance = go.AddComponent<MetaSFX>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		jukebox = gameObject.AddComponent<Jukebox>();
		jukebox.music = Source("music", true);
		jukebox.successMusic = Source("success", false);
		menuExitSound = Source("menuExit", false);
		pauseSound = Source("pause", false);
		unpauseSound = Source("unpause", false);
		gameOverSound = Source("gameOver", false);
		endLevelSound = Source("endLevel", false);
	}
	
	AudioSource Source(string clip, bool loop)
	{
		// A group volume of 1 leaves each source's own volume unscaled.
		return AudioUtilities.Instance.AddSource(gameObject, "sfx/meta/" + clip, loop, 1);
	}
	
	public void MainMenu()
	{
		gameStopped = false;
		jukebox.PlayMusic("menu");
	}
	
	public void MainMenuExit()
	{
		jukebox.StopMusic();
		menuExitSound.Play();
	}
	
	public void PauseGame()
	{
		gameStopped = true;
		jukebox.music.volume = 0.3f;
		pauseSound.Play();
	}
	
	public void UnPauseGame()
	{
		gameStopped = false;
		// Unpausing always sets the music volume to 1.0, whatever it was before the pause.
		jukebox.music.volume = 1.0f;
		unpauseSound.Play();
	}
	
	public void GameOver()
	{
		gameStopped = true;
		jukebox.StopMusic();
		gameOverSound.Play();
	}
	
	public void EndLevel()
	{
		gameStopped = true;
		jukebox.StopMusic();
		endLevelSound.Play();
	}
}
