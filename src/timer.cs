using UnityEngine.UI; // Required for accessing UI elements
using UnityEngine;

/// <summary>
/// Shows the remaining time as m:ss; for example, 125.4 seconds reads 2:05.
/// </summary>
public class timer: MonoBehaviour {
		public Text timerLabel; 
		float minutes; // minutes of time past
		float seconds; // seconds of time past
		public float time; // start time in seconds

	

	// Update is called once per frame
	void Update () {
		// This is checked before the decrement, so the flag is set on the frame after time reaches
		// zero. A level already cleared is not also lost.
		if (time <= 0 && !gamecontroler.isgameclear) {
			gamecontroler.isgameover = true;
				} 
		// tick the timer as it counts down
		time -= Time.deltaTime;
		
		
		// work out minutes
		minutes = Mathf.Floor (time / 60); //Divide the time by sixty to get the minutes.
		
		// work out seconds
		seconds = time % 60;//Use the remainder for the seconds.
		
		// cap seconds
		if (seconds > 59) seconds = 59;
		
		// write out time
		timerLabel.text = string.Format("{0:0}:{1:00}", minutes, seconds);		
		
		
		
	}
}
