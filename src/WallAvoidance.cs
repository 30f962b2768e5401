using UnityEngine;

/*
 * Wall avoidance looks MARGIN ahead along the velocity and, when that point leaves the pen bounds
 * that Main gave dogBehavior, steers back inside at full acceleration.
 */
public class WallAvoidance : MonoBehaviour {
    private Rigidbody rb;
    private dogBehavior behavior;
    private SteeringBasics steeringBasics;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
        behavior = GetComponent<dogBehavior>();
        steeringBasics = GetComponent<SteeringBasics>();
    }

    public Vector3 getSteering() {
        Vector3 ahead = transform.position + rb.velocity.normalized * behavior.MARGIN;
        Vector3 steering = Vector3.zero;

        if (ahead.x < behavior.MIN_X) {
            steering.x = 1;
        } else if (ahead.x > behavior.MAX_X) {
            steering.x = -1;
        }
        if (ahead.z < behavior.MIN_Z) {
            steering.z = 1;
        } else if (ahead.z > behavior.MAX_Z) {
            steering.z = -1;
        }

        // Zero when the look-ahead stays inside.
        steering.Normalize();
        return steering * steeringBasics.maxAcceleration;
    }
}
