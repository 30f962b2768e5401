/*
 * Scrolls this rect left by speed units each frame, so its pace follows the frame rate. Once the
 * left offset reaches -1549, the offsets jump back to their start values.
 */
using UnityEngine;
using UnityEngine.UI;

public class rectScroll : MonoBehaviour {
public RectTransform rt;
public float speed = 0.5f;

// Use this for initialization
void Start () {
		rt = gameObject.GetComponent<RectTransform> ();
}

// Update is called once per frame
void Update () {
		Vector2 tempMin = rt.offsetMin;
		Vector2 tempMax = rt.offsetMax;

		tempMin.x -= speed;
		tempMax.x -= speed;

		if (tempMin.x <= -1549f) {
			rt.offsetMin = new Vector2(0f, 0f);
			rt.offsetMax = new Vector2(749f, 0f);
		} else {
			rt.offsetMin = tempMin;
			rt.offsetMax = tempMax;
		}
}
}
