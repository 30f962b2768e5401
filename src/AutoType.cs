using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Types lines into the subtitles letter by letter, and the speech talks as it types. The typed
/// part shows in COLOR and the rest in NO_COLOR (RRGGBBAA), so the line keeps its place while it
/// fills in. end is set once the last line has been shown.
/// </summary>
public class AutoType : MonoBehaviour {
	public Text field;
	public Speech speech;
	public Dog modelDog;
	public string COLOR = "FFFFFFFF";
	public string NO_COLOR = "FFFFFF00";
	public bool end;

	float LETTER_TIME = 0.03f;
	float LINE_PAUSE = 1.5f;

	// Use this for initialization
	void Start () {
		field = GetComponent<Text> ();
	}

	public void SpellSequence(string[] lines)
	{
		StopAllCoroutines ();
		end = false;
		StartCoroutine (spell (lines));
	}

	IEnumerator spell(string[] lines)
	{
		foreach (string line in lines) {
			for (int i = 1; i <= line.Length; i++) {
				field.text = "<color=#" + COLOR + ">" + line.Substring (0, i) + "</color><color=#" + NO_COLOR + ">" + line.Substring (i) + "</color>";
				speech.Talk ();
				yield return new WaitForSeconds (LETTER_TIME);
			}
			yield return new WaitForSeconds (LINE_PAUSE);
		}
		end = true;
	}

	public void Display(string text)
	{
		field.text = text;
	}

	public void Stop()
	{
		StopAllCoroutines ();
		field.text = string.Empty;
	}
}
