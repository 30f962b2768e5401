/*
 * Collapses this UI element vertically once go() is called. Over DURATION seconds its y scale
 * eases from 1 to 0, and then the object deactivates.
 */
using UnityEngine;
using UnityEngine.UI;


public class letterBoxDisappear : MonoBehaviour {
public float DURATION = 0.5f;
public float counter;
public RectTransform rt;

// Use this for initialization
void Start () {
		rt = gameObject.GetComponent<RectTransform> ();
		counter = 0f;
}

public void go()
{
		counter = DURATION;
}
	
// Update is called once per frame
void Update () {
		if (counter > 0f) {
			counter -= Time.deltaTime;
			float x = G.map (counter, DURATION, 0f, 0f, 1f);
			// Eases in, slow at first and fast at the end.
			x = 1f - Mathf.Cos (x * Mathf.PI * 0.5f);
			rt.localScale = new Vector2 (1f, Mathf.Lerp (1f, 0f, x));

			if (counter <= 0f) {
				gameObject.SetActive(false);
			}
		}
}
}
