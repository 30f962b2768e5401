using UnityEngine;

/// <summary>
/// Carrying a dog. While dragged it follows targetPosition, which Main moves with the cursor. Once
/// dropped it falls under Physics.gravity to the ground, where it mates with matingTarget if that
/// is a live dog not already mating, or else lands.
/// </summary>
public class DragAndDrop : MonoBehaviour {
	public bool dragged;
	public bool falling;
	public Vector3 targetPosition;
	public float DRAG_HEIGHT = 5f;
	public Dog matingTarget;

	Dog me;
	float fallSpeed;

	// Use this for initialization
	void Start () {
		me = GetComponent<Dog> ();
	}

	public void Drag()
	{
		dragged = true;
		falling = false;
	}

	public void Drop()
	{
		dragged = false;
		falling = true;
		fallSpeed = 0f;
	}

	// Update is called once per frame
	void Update () {
		if (dragged) {
			transform.position = targetPosition;
		} else if (falling) {
			fallSpeed += Physics.gravity.y * Time.deltaTime;
			Vector3 pos = transform.position;
			pos.y += fallSpeed * Time.deltaTime;
			if (pos.y <= 0f) {
				pos.y = 0f;
				falling = false;
			}
			transform.position = pos;

			if (!falling) {
				if (matingTarget != null && !matingTarget.dead && matingTarget.behavior.state != "mateTop" && matingTarget.behavior.state != "mateBottom") {
					me.behavior.startSex (matingTarget);
				} else {
					me.behavior.land ();
				}
				matingTarget = null;
			}
		}
	}
}
