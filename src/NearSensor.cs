using UnityEngine;
using System.Collections.Generic;

/*
 * Keeps the bodies now inside this character's trigger sphere, for CollisionAvoidance. A body
 * destroyed while inside stays listed and reads as null.
 */
public class NearSensor : MonoBehaviour {
    public HashSet<Rigidbody> targets = new HashSet<Rigidbody>();

    void OnTriggerEnter(Collider other) {
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body != null) {
            targets.Add(body);
        }
    }

    void OnTriggerExit(Collider other) {
        targets.Remove(other.GetComponent<Rigidbody>());
    }
}
