using UnityEngine;

/*
 * Flee steers straight away from a point at full acceleration, on the ground plane. Evade hands it
 * the point where its target is predicted to be.
 */
public class Flee : MonoBehaviour {
    private SteeringBasics steeringBasics;

    // Use this for initialization
    void Start () {
        steeringBasics = GetComponent<SteeringBasics>();
    }

    public Vector3 getSteering(Vector3 targetPosition) {
        Vector3 acceleration = transform.position - targetPosition;
        acceleration.y = 0;
        acceleration.Normalize();
        acceleration *= steeringBasics.maxAcceleration;
        return acceleration;
    }
}
