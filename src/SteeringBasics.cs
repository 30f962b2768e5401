using UnityEngine;

/*
 * The basic steering the other behaviours build on: arriving at a point, applying an acceleration
 * to the Rigidbody and turning to face the way the character goes. All of it stays on the ground
 * plane.
 */
public class SteeringBasics : MonoBehaviour {
    public float maxVelocity = 10f;
    public float maxAcceleration = 30f;
    public float targetRadius = 0.14f;
    public float slowRadius = 1f;
    public float timeToTarget = 0.1f;
    public float turnSpeed = 1f;

    // False once arrive finds the character within targetRadius of its point.
    public bool moving;

    private Rigidbody rb;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Adds the acceleration over this frame to the velocity, flat and capped at maxVelocity.
    /// </summary>
    public void steer(Vector3 linearAcceleration) {
        Vector3 velocity = rb.velocity + linearAcceleration * Time.deltaTime;
        velocity.y = 0;
        if (velocity.magnitude > maxVelocity) {
            velocity.Normalize();
            velocity *= maxVelocity;
        }
        rb.velocity = velocity;
    }

    /// <summary>
    /// The acceleration that brings the character to rest at targetPosition: full speed outside
    /// slowRadius, slowing in proportion inside it, reached within timeToTarget.
    /// </summary>
    public Vector3 arrive(Vector3 targetPosition) {
        Vector3 targetVelocity = targetPosition - transform.position;
        targetVelocity.y = 0;
        float dist = targetVelocity.magnitude;

        if (dist < targetRadius) {
            moving = false;
            return Vector3.zero;
        }
        moving = true;

        float targetSpeed = dist > slowRadius ? maxVelocity : maxVelocity * (dist / slowRadius);
        targetVelocity.Normalize();
        targetVelocity *= targetSpeed;

        Vector3 acceleration = (targetVelocity - rb.velocity) / timeToTarget;
        acceleration.y = 0;
        if (acceleration.magnitude > maxAcceleration) {
            acceleration.Normalize();
            acceleration *= maxAcceleration;
        }
        return acceleration;
    }

    /// <summary>
    /// Turns the heading toward the velocity, turnSpeed of the way each second. A body at rest
    /// keeps its rotation.
    /// </summary>
    public void lookWhereYoureGoing() {
        Vector3 direction = rb.velocity;
        direction.y = 0;
        if (direction.magnitude < 0.01f) {
            return;
        }
        float toRotation = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        float rotation = Mathf.LerpAngle(transform.rotation.eulerAngles.y, toRotation, turnSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Euler(0, rotation, 0);
    }

    /// <summary>
    /// The radius of the mesh bounds, times the largest scale.
    /// </summary>
    public static float getBoundingRadius(Transform t) {
        Vector3 s = t.localScale;
        return t.GetComponent<MeshFilter>().sharedMesh.bounds.extents.magnitude * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
    }
}
