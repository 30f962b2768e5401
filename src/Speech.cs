using UnityEngine;

/// <summary>
/// Makes a dog talk while AutoType types: each letter drops its nose open for a moment.
/// </summary>
public class Speech : MonoBehaviour {
	float TALK_TIME = 0.1f;
	float NOSE_DROP = 0.3f;

	float talkCounter;
	Transform nose;
	Vector3 nosePosition;

	// Use this for initialization
	void Start () {
		nose = GetComponent<Dog> ().nose.transform;
		nosePosition = nose.localPosition;
	}

	public void Talk()
	{
		talkCounter = TALK_TIME;
	}

	// Update is called once per frame
	void Update () {
		if (talkCounter > 0f) {
			talkCounter -= Time.deltaTime;
			nose.localPosition = nosePosition + Vector3.down * NOSE_DROP * Mathf.Sin (talkCounter / TALK_TIME * Mathf.PI);
		} else {
			nose.localPosition = nosePosition;
		}
	}
}
