/*
 * Shows, hides and animates a spotlight renderer. Open and OpenLove reset spotlightCounter so
 * Update grows the scale from 0 to SPOTLIGHT_SIZE with a sine ease-out; OpenLove also shows the
 * heart texture and makes Update spin the object until NoLove restores the rotation and the spot
 * texture. Drag and NoDrag show the move texture at full size and hide the system cursor, then
 * undo this. Start has to run before the other methods, because it caches the renderer r that they
 * all use.
 */
using UnityEngine;

public class spotlightEffect : MonoBehaviour {

	private float TWEEN_DELAY;
	private float SPOTLIGHT_TWEEN = 0.3f;

	private float spotlightCounter;

	private float targetScale;
	private float startingScale;

	private Renderer r;

	public bool open;

	public float SPOTLIGHT_SIZE = 7.3f;

	// Use this for initialization
	void Start () {

		spotlightCounter = 0;
		startingScale = 0;
		targetScale = 1.0f;

		r = gameObject.GetComponent<Renderer>();

		open = false;
		Close ();

		gameObject.transform.rotation = Quaternion.Euler (90, 0, -90);

		love = false;
		dragging = false;
	}

	public Texture heart;
	public Texture spot;
	public Texture move;

	private bool love;
	public bool dragging;
	// Update is called once per frame
	void Update () {

		// The spin adds one degree per frame, so its speed depends on the frame rate.
		if (love) {
			Vector3 temp = gameObject.transform.rotation.eulerAngles;
			temp.z += 1;
			gameObject.transform.rotation = Quaternion.Euler (temp.x, temp.y, temp.z);
		}

		if (spotlightCounter < SPOTLIGHT_TWEEN) {
			spotlightCounter += Time.deltaTime;

			if(spotlightCounter > TWEEN_DELAY) {
				float time = map( spotlightCounter, TWEEN_DELAY, SPOTLIGHT_TWEEN, 0, 1 );
				// The sine eases out: at time 0.5 it gives about 0.71, so the spotlight has
				// reached most of its size halfway through.
				time = Mathf.Sin (time * Mathf.PI * 0.5f);

				float scale = Mathf.Lerp (startingScale, targetScale, time);

				gameObject.transform.localScale = new Vector3 (scale, scale, scale);
			}
		}
	}

	public void Open () {
		if (love) {
			NoLove ();
		}
		// Starting from zero scale lets the tween grow the spotlight from nothing. The texture set
		// by an earlier call stays in place.
		gameObject.transform.localScale = new Vector3 (0, 0, 0);


		spotlightCounter = 0;
		startingScale = 0;
		targetScale = SPOTLIGHT_SIZE;
		r.enabled = true;
		open = true;

	}

	public void OpenLove () {
		gameObject.transform.localScale = new Vector3 (0, 0, 0);

		spotlightCounter = 0;
		startingScale = 0;
		targetScale = SPOTLIGHT_SIZE;
		r.enabled = true;
		open = true;
		r.material.mainTexture = heart;
		love = true;
	}

	public void Close() {
		r.enabled = false;
		open = false;
	}

	public void NoLove () {
		gameObject.transform.rotation = Quaternion.Euler (90, 0, -90);
		love = false;
		r.material.mainTexture = spot;
	}

	public void Drag () {
		// The guard makes repeated Drag calls do nothing until NoDrag runs. The scale is set at
		// once, without the tween.
		if (!dragging) {
			r.material.mainTexture = move;
			dragging = true;
			r.enabled = true;
			Cursor.visible = false;
			gameObject.transform.localScale = new Vector3 (SPOTLIGHT_SIZE, SPOTLIGHT_SIZE, SPOTLIGHT_SIZE);
		}
	}

	public void NoDrag() {
		if (dragging) {
			Cursor.visible = true;
			r.material.mainTexture = spot;
			dragging = false;
			r.enabled = false;
		}
	}

	/// <summary>
	/// Linear remap: map(0.15, 0, 0.3, 0, 1) gives 0.5. If OldMin equals OldMax, it divides by
	/// zero.
	/// </summary>
	public static float map (float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
	{
		float OldRange = (OldMax - OldMin);
		float NewRange = (NewMax - NewMin);
		float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin; 

		return NewValue;
	}
}
