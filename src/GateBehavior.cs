using UnityEngine;

/// <summary>
/// The pen's gate. While it is open Main lets immigrants in; a click opens or closes it.
/// </summary>
public class GateBehavior : MonoBehaviour {
	public bool open = true;

	Main main;

	// Use this for initialization
	void Start () {
		main = GameObject.Find ("main").GetComponent<Main> ();
	}

	void OnMouseDown ()
	{
		open = !open;
		main.hasGated = true;
	}
}
