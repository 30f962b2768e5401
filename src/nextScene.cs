using UnityEngine;
using UnityEngine.SceneManagement;

public class nextScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Loads "game" as soon as this object starts.
		SceneManager.LoadScene ("game");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
