/*
 * Every frame, hides each Level2 to Level8 object once the stored key for the level before it
 * reads 1, which gamecontroler writes on a clear. A missing key reads 0, so that object stays as
 * placed.
 */
using UnityEngine;
 
public class levelselection : MonoBehaviour {
	public GameObject Level2;
	public GameObject Level3;
	public GameObject Level4;
	public GameObject Level5;
	public GameObject Level6;
	public GameObject Level7;
	public GameObject Level8;

	void  Start () 
	{
	
	}
	
	void Update () 
	{
		if(PlayerPrefs.GetInt("level1")==1){
			Level2.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level2")==1){
			Level3.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level3")==1){
			Level4.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level4")==1){
			Level5.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level5")==1){
			Level6.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level6")==1){
			Level7.SetActive(false);
		}
		if(PlayerPrefs.GetInt("level7")==1){
			Level8.SetActive(false);
		}

	}

}
