/*
 * Animates a letter's entrance. It stays hidden for delay seconds. For the next duration seconds
 * it jitters within 4 units of its start position while its random tilt and enlarged scale ease
 * back to none and 1. Then it snaps to rest and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class letterShake : MonoBehaviour {
	public RectTransform rt;
	public Vector3 pos;
	public float counter;
	public float duration = 0.3f;

	public float delay;
	Image img;
	float rot;
	float scale;

	int c;

	// Use this for initialization
	void Start () {
		rt = gameObject.GetComponent<RectTransform> ();
		pos = rt.anchoredPosition;
		// The start tilt (-20 to 20 degrees) and scale (2 to 2.5) are the values that get eased
		// away.
		rot = Random.Range (-20f, 20f);
		rt.localRotation = Quaternion.Euler (0f, 0f, rot);
		scale = Random.Range (2f, 2.5f);
		rt.localScale = new Vector3 (scale, scale, 1f);
		img = gameObject.GetComponent<Image> ();
		img.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		if (counter > delay) {
			img.enabled = true;
			c++;
			Vector3 temp = rt.anchoredPosition;
			temp.x = pos.x + Random.Range (-4f, 4f);
			temp.y = pos.y + Random.Range (-4f, 4f);
			rt.anchoredPosition = temp;

			float x = G.map (counter, delay, duration+delay, 0f, 1f);
			x = 1f - Mathf.Cos (x * Mathf.PI * 0.5f);

			float tempRot = Mathf.Lerp (rot, 0f, x);
			rt.localRotation = Quaternion.Euler (0f, 0f, tempRot);

			float tempScale = Mathf.Lerp (scale, 1f, x);
			rt.localScale = new Vector3 (tempScale, tempScale, 1f);
		}

		if (counter > delay + duration) {
			rt.localRotation = Quaternion.Euler (0f, 0f, 0f);
			rt.localScale = new Vector3 (1f, 1f, 1f);
			rt.anchoredPosition = pos;	
			this.enabled = false;
		} 
	}
}
