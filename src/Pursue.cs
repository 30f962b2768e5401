using UnityEngine;

/*
 * Pursue predicts where the target will be, as Evade does but without shortening the time of
 * arrival, and seeks that point at full acceleration.
 */
public class Pursue : MonoBehaviour {
    private SteeringBasics steeringBasics;
    public float maxPrediction = 1.0f;

    // Use this for initialization
    void Start () {
        steeringBasics = GetComponent<SteeringBasics>();
    }

    /// <summary>
    /// target must not be null.
    /// </summary>
    public Vector3 getSteering(Rigidbody target) {
        Vector3 direction = target.position - transform.position;
        float distance = direction.magnitude;

        // A target too slow to close the distance within maxPrediction gets the full prediction.
        float speed = target.velocity.magnitude;
        float prediction = maxPrediction;
        if (speed > distance / maxPrediction) {
            prediction = distance / speed;
        }

        Vector3 acceleration = target.position + target.velocity * prediction - transform.position;
        acceleration.y = 0;
        acceleration.Normalize();
        acceleration *= steeringBasics.maxAcceleration;
        return acceleration;
    }
}
