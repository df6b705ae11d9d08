using UnityEngine;

/// <summary>
/// Only holds a man object reference set in the Inspector.
/// </summary>
public class ManScript : MonoBehaviour {
    public GameObject man;

    // Use this for initialization
    void Start()
    {
       
    }
	
	
}
