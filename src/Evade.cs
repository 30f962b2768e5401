using UnityEngine;

[RequireComponent(typeof(Flee))]
/*
 * This class performs evade by working out how far away the target is from the 
 * character, predicting where the target will be, and fleeing from that point.
 * It relies upon the Flee class to perform the actual steering.
 */
public class Evade : MonoBehaviour {
    private Flee flee;
    public float maxPrediction = 1.0f;

    // Use this for initialization
    void Start () {
        this.flee = GetComponent<Flee>();
    }

    /// <summary>
    /// target must not be null.
    /// </summary>
    public Vector3 getSteering(Rigidbody target) {
        // 1. Calculate the distance from the character to the target.
        Vector3 direction = target.position - transform.position;
        float distance = direction.magnitude;

        // 2. Check to see if the target's speed is too small to give a reliable estimate for the
        // time of arrival. In this case, we set the prediction time to be the maximum
        float speed = target.velocity.magnitude;
        float prediction;
        // The target cannot close the distance within maxPrediction. For example, at distance 10
        // and maxPrediction 1, any speed up to 10 gives 1 second.
        if (speed <= distance / maxPrediction) {
            prediction = maxPrediction;
        }
        else { // 3. Otherwise calculate the time of arrival.
            prediction = distance / speed;
            // At distance 10 and speed 20 this gives 0.5 × 0.9 = 0.45 seconds.
            prediction *= 0.9f;
        }

        // 4. Work out where the target will be.
        Vector3 explicitTarget = target.position + target.velocity * prediction;
       
        // 5. Pass the explicitTarget to the Flee getSteering function
        return flee.getSteering(explicitTarget);
    }
}
