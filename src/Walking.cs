using UnityEngine;

/// <summary>
/// The walking gait. walkSin follows each step: dogBehavior moves the dog only while it is above
/// zero, so a dog walks in steps, and localScale.y bounces around scale as it goes.
/// </summary>
public class Walking : MonoBehaviour {
	public float walkAngle;
	public float walkSin;
	// The dog's y scale, set by Main.
	public float scale = 1f;

	// Radians of the step cycle per second, and the bounce as a share of scale.
	float WALK_SPEED = 8f;
	float BOUNCE = 0.05f;

	public void walk()
	{
		walkAngle += WALK_SPEED * Time.deltaTime;
		walkSin = Mathf.Sin (walkAngle);

		Vector3 s = transform.localScale;
		s.y = scale * (1f + walkSin * BOUNCE);
		transform.localScale = s;
	}

	public void stand()
	{
		walkSin = 0f;
	}
}
