using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * This is a simple implementation of the collision avoidance behaviour. Of all the
 * given targets it picks the one it is predicted to collide with first, using the
 * bounding radius of each target, and steers away from it.
 */
public class CollisionAvoidance : MonoBehaviour {
    private float characterRadius;
    private Rigidbody rb;
    public float maxAcceleration = 15.0f;
    
    // Use this for initialization
    void Start () {
        characterRadius = SteeringBasics.getBoundingRadius(transform);
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Null entries are skipped; rb and characterRadius are set in Start, so this must not run
    /// earlier.
    /// </summary>
    public Vector3 getSteering(ICollection<Rigidbody> targets) {
        Vector3 steering = Vector3.zero;

        float shortestTime = Mathf.Infinity;
        Rigidbody firstTarget = null;
        float firstMinSeparation = 0;
        float firstDistance = 0;
        float firstTargetRadius = 0;
        Vector3 firstRelativePos = Vector3.zero;
        Vector3 firstRelativeVel = Vector3.zero;
        
        foreach (Rigidbody target in targets) {
            if (target != null) {
                Vector3 relativePos = transform.position - target.position;
                Vector3 relativeVel = rb.velocity - target.velocity;
                float distance = relativePos.magnitude;
                float speed = relativeVel.magnitude;

                if (speed == 0) {
                    continue; // no relative motion
                }

                // Time of closest approach, -(p·v)/|v|². For example p (10,0,0) and v (-5,0,0)
                // give 50/25 = 2 seconds.
                float timeToCollision = -1 * Vector3.Dot(relativePos, relativeVel) / (speed * speed);

                Vector3 separation = relativePos + relativeVel * timeToCollision;
                float minSeparation = separation.magnitude;
                
                float targetRadius = SteeringBasics.getBoundingRadius(target.transform);
                // The bodies pass farther apart than the sum of their bounding radii.
                if (minSeparation > characterRadius + (targetRadius)) {
                    continue; // no collision
                }

                // A negative time means the closest approach is already past. Of the rest, only
                // the earliest is kept.
                if (timeToCollision > 0 && timeToCollision < shortestTime) {
                    shortestTime = timeToCollision;
                    firstTarget = target;
                    firstMinSeparation = minSeparation;
                    firstDistance = distance;
                    firstRelativePos = relativePos;
                    firstRelativeVel = relativeVel;
                    firstTargetRadius = targetRadius;
                }
            }
        }

        // There were no collisions so we're done.
        if (firstTarget == null) {
            steering.y = 0;
            return steering;
        }

        // If we are going to hit exactly or are already colliding, steer away from the
        // current position, otherwise steer away from the relative position at collision
        if (firstMinSeparation <= 0 || firstDistance < characterRadius + firstTargetRadius) {
            steering = transform.position - firstTarget.position;
        }
        else {
            // Our offset from the target at closest approach, so steering points away from it.
            steering = firstRelativePos + firstRelativeVel * shortestTime;
        }

        // Flattened to the ground plane before normalising, so steering always has full
        // maxAcceleration. A zero vector stays zero.
        steering.y = 0;
        steering.Normalize();
        steering = steering * maxAcceleration;
        return steering;
    }

}
