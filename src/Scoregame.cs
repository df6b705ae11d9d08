using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Scoregame : MonoBehaviour {
	public Text myscore;
	public int targetscore;
	public static int scoreget;

	void  Start () 
	{
		// Static, so it survives scene loads; reset here so each level starts counting from zero.
		scoreget = 0;
	}

	void  Update () 
	{
		myscore.text = "Score :" + scoreget.ToString();
		if (scoreget == targetscore)
		{
			StartCoroutine(Wait());
		}
	}
	
	IEnumerator Wait(){
		yield return  new WaitForSeconds(2);
		// A level lost to the timer during this wait is not also cleared.
		if (!gamecontroler.isgameover)
			gamecontroler.isgameclear = true;
	}
}
