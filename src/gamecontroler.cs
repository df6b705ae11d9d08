/*
 * Runs a level's pause, game-over and clear states from three static flags that other scripts,
 * such as the score counter, set. Update polls them every frame, hides the gameplay objects, shows
 * the matching panel and silences audio. Start resets the flags and the time scale, because static
 * fields keep their values when a scene reloads. The button handlers play a click on a one-shot
 * object, then resume, retry, load the next scene or return to scene 0.
 */
using UnityEngine;

public class gamecontroler : MonoBehaviour {
	public GameObject gameover;
	public GameObject gameclear;
	public GameObject gamepause;	
	public GameObject ui2;
	public GameObject ui3;
	private GameObject go;
	public GameObject ui;
	public GameObject rd;
	public AudioClip crash1;	
	bool overad;
	bool sucad;
	bool pausead;
	public static bool ispause;
	public static bool isgameover;
	public static bool isgameclear;

	void Start () 
	{
		Time.timeScale=1;
		gameover.SetActive (false);
		gameclear.SetActive (false);
		gamepause.SetActive (false);
		ispause = false;
		isgameover = false;
		isgameclear = false;
		ui.SetActive (true);
		ui2.SetActive (true);
		ui3.SetActive (true);
		rd.SetActive (true);
		overad = true;
		pausead = true;
		sucad = true;
		AudioListener.pause = false;
	}
	
	void Update () 
	{
		if(menucontroler.ismuted){
			AudioListener.pause = true;
			
		}
		if(!menucontroler.ismuted){
			AudioListener.pause = false;
			
		}
		// Escape only sets the pause flag. Only resumegame or retrygame clears it.
		if (Input.GetKeyDown (KeyCode.Escape))
			ispause = true;

		// This comes after the ismuted check: pause, game over and clear each set
		// AudioListener.pause last, so they keep audio silenced whatever ismuted says.
		if(ispause)
		{

			AudioListener.pause = true;
			// Start sets pausead true and nothing sets it true again, so ShowSequence(2) runs only
			// on the first pause after each scene load.
			if(pausead==true){
				GSSdk.Instance.ShowSequence(2);
				pausead=false;
			}
			
			ui.SetActive(false);
			ui2.SetActive(false);
			ui3.SetActive(false);
			rd.SetActive(false);
			// A time scale of 0 also holds back WaitForSeconds coroutines. Update still runs, so
			// the else branch restores scale 1 once ispause is cleared.
			Time.timeScale=0;
			gamepause.SetActive (true);
		}
		else
		{
		// This runs every unpaused frame, so game over and clear leave time running at scale 1.
		gamepause.SetActive (false);
		Time.timeScale = 1;

		}
		// This branch and the clear branch run again every frame while their flag stays set. Only
		// Start resets the flag.
		if(isgameover)
		{
			GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd;
			AudioListener.pause = true;
			if(overad==true){
				GSSdk.Instance.ShowSequence(3);
				overad=false;
			}
			
			ui.SetActive(false);
			ui2.SetActive(false);
			ui3.SetActive(false);
			rd.SetActive(false);
			gameover.SetActive (true);
		}

		if(isgameclear)
		{
			GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd;
			AudioListener.pause = true;
			if(sucad==true){
				GSSdk.Instance.ShowSequence(3);
				sucad=false;
			}
			ui.SetActive(false);
			ui2.SetActive(false);
			ui3.SetActive(false);
			rd.SetActive(false);
			// The stored key is the scene name. levelselection reads keys "level1" to "level7", so
			// a clear unlocks anything only when scenes carry those names.
			string levelid = Application.loadedLevelName;
			print(levelid);
			PlayerPrefs.SetInt(levelid,1);
			gameclear.SetActive (true);
		}

		
	}
	public void gotmenu()
	{
		PlayAudioClip (crash1, transform.position, 2f);
		// Keeps the click object alive through the scene load so the sound can finish.
		DontDestroyOnLoad (go);
		AudioListener.pause = false;
		GSSdk.Instance.ShowSequence(0);
		Time.timeScale = 1;
		Application.LoadLevel (0);
		
	}
	public void retrygame()
	{
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		AudioListener.pause = false;
		ui.SetActive (true);
		ispause = false;
		ui2.SetActive (true);
		ui3.SetActive (true);
		rd.SetActive (false);
		Time.timeScale=1;
		Application.LoadLevel (Application.loadedLevel);
		
	}
	public void resumegame()
	{
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		AudioListener.pause = false;
		ui.SetActive (true);
		ui2.SetActive (true);
		ui3.SetActive (true);
		rd.SetActive (true);
		gamepause.SetActive (false);
		Time.timeScale=1;
		ispause = false;
	}
	public void gotnext()
	{
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		AudioListener.pause = false;
		ui.SetActive (true);
		ui2.SetActive (true);
		ui3.SetActive (true);
		rd.SetActive (false);
		Time.timeScale=1;
		// The next level is the next build index, so the scene order in the build settings sets
		// the level order.
		Application.LoadLevel (Application.loadedLevel + 1);
	}
	public void pausebutton()
	{
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		AudioListener.pause = false;
		// The next Update sees this flag, silences audio again, sets time scale 0 and shows the
		// pause panel.
		ispause = true;
	}
	/// <summary>
	/// go keeps only the newest sound object, which lets the caller pass it to DontDestroyOnLoad.
	/// </summary>
	void PlayAudioClip (AudioClip clip, Vector3 position, float volume) {
		go = new GameObject ("One shot audio");
		go.transform.position = position;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.minDistance = 20;
		source.Play ();
		Destroy (go, clip.length);
	}
}
