using UnityEngine;

public class playIntro : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Plays this object's AudioSource once on start.
		AudioSource myAud = GetComponent<AudioSource>();
		myAud.Play();
	}
}
