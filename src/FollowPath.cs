using UnityEngine;

/*
 * Path following along a LinePath. The dogs carry it, but no state of theirs follows a path yet.
 */
public class FollowPath : MonoBehaviour {
}
