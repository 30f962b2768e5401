using UnityEngine;
using UnityEngine.UI;

public class numberRoll : MonoBehaviour {
float num;
	Main main;
	Text txt;

// Use this for initialization
void Start () {
		num = 0f;
		main = GameObject.Find ("main").GetComponent<Main> ();
		txt = gameObject.GetComponent<Text> ();
}
	
// Update is called once per frame
void Update () {
		int target = Mathf.RoundToInt(main.sma);
		// Closes 1/50 of the gap each frame, easing toward the rounded main.sma.
		num += (target - num)/50f;
		txt.text = Mathf.RoundToInt(num).ToString() + "%";
}
}
