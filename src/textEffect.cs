/*
 * Pops a text object into view: Open restarts a tween that Update uses to grow the x and y scale
 * from MIN_SCALE to 1 over TWEEN seconds, and gives it a random z tilt.
 */
using UnityEngine;

public class textEffect : MonoBehaviour {

	private float count;
	public float tween;
	public float oscillation = 10;

	private float MIN_SCALE = 0.5f;
	public float TWEEN = 0.3f;

	// Use this for initialization
	void Start () {
		count = Random.Range (0, 360);

		// The integer overload excludes its maximum, so the tilt is -10 to 9 degrees.
		gameObject.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-10,10));
	}
	
	// Update is called once per frame
	void Update () {
		if (tween < TWEEN) {
			tween += Time.deltaTime;

			float scale = map (tween, 0, TWEEN, 0, 1);
			// Smoothstep easing: 0.25 becomes about 0.156, and 0.5 stays 0.5.
			scale = scale * scale * (3 - 2 * scale);
			scale = Mathf.Lerp (MIN_SCALE, 1, scale);

			gameObject.transform.localScale = new Vector3 (scale, scale, 1);

			// On the last frame tween overshoots TWEEN, and the eased value falls back under 1, so
			// the scale is set to exactly 1.
			if (tween > TWEEN) {
				gameObject.transform.localScale = new Vector3 (1, 1, 1);
			}
		}

	}

	public void Open () {
		tween = 0.0f;
		gameObject.transform.localScale = new Vector3 (MIN_SCALE, MIN_SCALE, 1);

		gameObject.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-10,10));
	}

	public static float map (float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
	{
		float OldRange = (OldMax - OldMin);
		float NewRange = (NewMax - NewMin);
		float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin; 

		return NewValue;
	}
}
