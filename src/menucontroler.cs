/*
 * Runs the main menu screen. Start forces landscape and shows the menu panel with the exit panel
 * hidden. The Escape key or exit() swaps those panels, and yes() quits while no() swaps back.
 * Every button handler plays crash1 through PlayAudioClip, which creates a temporary object that
 * destroys itself after the clip's length. The static ismuted flag is shared state that Update
 * reads each frame to pause the audio listener and choose the sound icon.
 */
using UnityEngine;

public class menucontroler: MonoBehaviour {
public GameObject exitbox,menubox,soundon,soundoff;
/// <summary>
/// Static, so the mute choice outlives this menu instance and can be read by other classes without
/// a reference.
/// </summary>
public static bool ismuted;

	void Start () {
	
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		exitbox.SetActive(false);
		menubox.SetActive (true);
		GSSdk.Instance.ShowBanner ();
	}
	

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			exit();
		}
		// The buttons only flip ismuted; this reapplies pause state and icons every frame.
		if (ismuted) {
			AudioListener.pause = true;
						soundoff.SetActive (true);
						soundon.SetActive (false);
				}
		if (!ismuted) {
			AudioListener.pause = false;
						soundoff.SetActive (false);
						soundon.SetActive (true);
				}
	}
	public void play() {
		GSSdk.Instance.HideBanner ();
		Application.LoadLevel (1);
		GSSdk.Instance.ShowSequence (1);
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		// Relies on PlayAudioClip having just assigned go, so the click object survives the level
		// load and keeps playing until its delayed Destroy.
		DontDestroyOnLoad(go);
	}
	public void exit() {
		exitbox.SetActive (true);
		menubox.SetActive (false);
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		DontDestroyOnLoad(go);
	}

	public void audioon() {
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		ismuted = false;
				}
	public void audioff() {
		ismuted = true;
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		        }
	
	public void rate() {
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		DontDestroyOnLoad(go);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.trafficsniper&hl=en");
	}
	public void more() {
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		DontDestroyOnLoad(go);
		Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleGameStudio&hl=en");
	}
	public void yes() {
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		DontDestroyOnLoad(go);
		Application.Quit();
	}
	public void no() {
		PlayAudioClip (this.crash1, transform.position, 2.0f);
		DontDestroyOnLoad(go);
		exitbox.SetActive (false);
		menubox.SetActive (true);
	}
		public AudioClip crash1;
		GameObject go;
	void PlayAudioClip(AudioClip clip, Vector3 position, float volume)
	{
		
		go = new GameObject("One shot audio");
		go.transform.position = position;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.minDistance = 20f;
		source.Play();
		Destroy(go, clip.length);
	}
}
