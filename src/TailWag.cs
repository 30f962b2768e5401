using UnityEngine;

/// <summary>
/// Swings the dog's tail from side to side for a while, then rests it where it was.
/// </summary>
public class TailWag : MonoBehaviour {
	float WAG_SPEED = 20f;
	float WAG_ANGLE = 30f;

	float counter;
	Transform tail;
	Quaternion rest;

	// Use this for initialization
	void Start () {
		tail = GetComponent<Dog> ().tail.transform;
		rest = tail.localRotation;
	}

	public void Wag(float seconds)
	{
		counter = seconds;
	}

	// Update is called once per frame
	void Update () {
		if (counter > 0f) {
			counter -= Time.deltaTime;
			tail.localRotation = rest * Quaternion.Euler (0f, Mathf.Sin (counter * WAG_SPEED) * WAG_ANGLE, 0f);
			if (counter <= 0f) {
				tail.localRotation = rest;
			}
		}
	}
}
