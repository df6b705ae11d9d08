/*
 * Handles the level-select screen. Each levelN handler hides the banner, starts Load to show the
 * device activity indicator, plays a click on a one-shot object kept across the load and opens
 * build index N+1. Escape and gotomenu both go back to scene 0, with ShowSequence(0).
 */
using UnityEngine;
using System.Collections;

public class leveklselection : MonoBehaviour {
	public AudioClip crash1;
	private GameObject go;

	void Start () 
	{
		Time.timeScale = 1;
	}

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.LoadLevel(0);
			GSSdk.Instance.ShowSequence(0);
		}
	}
	public void level1()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		// Level numbers map to build index plus one: level1 opens scene 2 and level8 opens scene
		// 9.
		Application.LoadLevel (2);
	}
		public void level2()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (3);
	}
		public void level3()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (4);
	}
	public void level4()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (5);
	}
	public void level5()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (6);
	}
	public void level6()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (7);
	}
	public void level7()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (8);
	}
	public void level8()
	{
		GSSdk.Instance.HideBanner();
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		DontDestroyOnLoad (go);
		Application.LoadLevel (9);
	}
	public void gotomenu()
	{
		StartCoroutine (Load ());
		PlayAudioClip (crash1, transform.position, 2f);
		// Marked persistent so the click keeps playing after scene 0 replaces this one.
		DontDestroyOnLoad (go);
		GSSdk.Instance.ShowSequence(0);
		Application.LoadLevel (0);
	}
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
	/// <summary>
	/// Shows the large activity indicator, then yields zero seconds. The coroutine then ends
	/// without stopping the indicator.
	/// </summary>
	IEnumerator Load(){

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();

		yield return new WaitForSeconds(0);
	}
}
