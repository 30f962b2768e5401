/*
 * Runs one dog's behaviour as a string-keyed state machine ("idle", "move", "chase", "mateTop",
 * "mateBottom") ticked each frame. Update counts stateCounter down and, when it crosses zero,
 * picks the next state. It then picks one steering force (avoidance, pursuit, evasion or arrival
 * at movePosition) and hands it to SteeringBasics. A chase that touches its target becomes mating
 * through startSex, and the timer ends it through endSex. The partner's dogBehavior fields are
 * written directly, so both dogs change state together.
 */
using UnityEngine;

public class dogBehavior : MonoBehaviour {
public string state = "move";
SteeringBasics steeringBasics;
public LinePath path;
FollowPath followPath;
CollisionAvoidance colAvoid;
Pursue pursue;
Evade evade;
WallAvoidance wallAvoidance;
Main main;
public Vector3 movePosition;
NearSensor colAvoidSensor;

public Rigidbody chaseTarget, fleeTarget, rb;

/// <summary>
/// Seconds left in the current timed state. It only decays while positive, so a negative value
/// means no timer is running.
/// </summary>
public float stateCounter;
int chaseWill;
float chaseDistance;
float calmness = 4f;
float stamina = 4f;
float touchRange = 10f;
public Vector3 accel;

public float MIN_X;
public float MIN_Z;
public float MAX_X = 200f;
public float MAX_Z = 200f;
public float MARGIN = 20f;

/// <summary>
/// Percent weights for RandomWeighted when idle time runs out: 0 stays idle, 1 starts a chase, 2
/// walks to a random point.
/// </summary>
public int[] IDLE_CHASE_MOVE;
Dog me;
Dog fuckMate;
float fuckCounter;
public float fuckTime;
int SEX_CHANCE = 3;
float SEX_DURATION = 3f;

public bool immigrating;
public GameObject censorSpherePrefab;
public GameObject censorSphere;

Walking walkScript;

// Use this for initialization
void Start () {
		IDLE_CHASE_MOVE = new int[] { 80, 10, 10 };

		steeringBasics = GetComponent<SteeringBasics> ();
		followPath = GetComponent<FollowPath> ();
		colAvoid = GetComponent<CollisionAvoidance> ();
		colAvoidSensor = GetComponent<NearSensor> ();
		pursue = GetComponent<Pursue> ();
		evade = GetComponent<Evade> ();
		wallAvoidance = GetComponent<WallAvoidance> ();
		main = GameObject.Find ("main").GetComponent<Main> ();
		rb = GetComponent<Rigidbody> ();
		me = gameObject.GetComponent<Dog>();
		walkScript = gameObject.GetComponent<Walking>();

		SphereCollider touchSphere = gameObject.GetComponent<SphereCollider>();
		touchSphere.center = new Vector3 (0f, 3f, 0f);
		touchSphere.radius = 6f*gameObject.transform.localScale.x;
		touchSphere.isTrigger = true;

		// Every steering limit scales with the random top speed; e.g. maxVelocity 10 gives
		// maxAcceleration 30, targetRadius 0.14, slowRadius 1 and turnSpeed 1.
		steeringBasics.maxVelocity = Random.Range (8f, 20f);
		steeringBasics.maxAcceleration = steeringBasics.maxVelocity *3;
		steeringBasics.targetRadius = steeringBasics.maxVelocity*0.014f;
		steeringBasics.slowRadius = steeringBasics.maxVelocity/10f; 
		steeringBasics.turnSpeed = steeringBasics.maxVelocity/10f; 

		// The int overloads exclude the upper bound, so calmness is 1 to 5, stamina 10 to 29 and
		// chaseWill 5 to 9.
		calmness = Random.Range (1, 6);
		stamina = Random.Range (10, 30);
		chaseWill = Random.Range (5, 10);

		state = "move";
		walkScript.walkAngle = 0f;
}

public void Immigrate()
{
	state = "move";
	immigrating = true;
	// A negative counter keeps the timer off, and the MeshCollider stays disabled until the "move"
	// case sees the dog arrive.
	stateCounter = -1f;
	MeshCollider coll = gameObject.GetComponent<MeshCollider>();
	coll.enabled = false;
	gameObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
}
	
// Update is called once per frame
void Update () {
	// dont update when being dragged
	if (!me.dragAndDrop.dragged && !me.dragAndDrop.falling && !me.dead) {
		
		// state counter decay
		if (stateCounter > 0) {
			// Only the frame that pushes the counter below zero runs a transition; after that it
			// stays negative until a state sets it again.
			stateCounter -= Time.deltaTime;
			if (stateCounter < 0f) {
				if (state == "idle") {
					// Example: a roll of 85 gives index 1 (chase), since 80 < 85 <= 90.
					int which = RandomWeighted (IDLE_CHASE_MOVE);
					if (which == 0) {
						stateCounter = Random.Range (calmness, calmness*2f);
					}
					if (which == 1) {
						// The random pick may be this dog itself or one already mating; both fall
						// back to stop().
						Dog opponent = main.dogs [Random.Range (0, main.dogs.Count)];
						if (opponent.dead) {
							stop ();
						} else {
							string otherState = opponent.gameObject.GetComponent<dogBehavior> ().state;
							if (opponent.gameObject != gameObject && otherState != "mateTop" && otherState != "mateBottom"
							    && !opponent.dead) {
								state = "chase";
								// The chase lasts stamina seconds, after which the "chase" branch
								// below calls stop().
								stateCounter = stamina;
								chaseTarget = opponent.GetComponent<Rigidbody> ();
							} else {
								stop ();
							}
						} 
					}
					if (which == 2) {
						state = "move";
						walkScript.walkAngle = 0f;
						randomDestination ();
					}
				}
				else if (state == "mateTop") {
					// Only the top dog has a timer; the bottom dog is released by this dog's
					// endSex.
					endSex ();
				}
				else if (state == "chase") {
					stop ();
				}
			}
		}

		Vector3 accelColl = colAvoid.getSteering (colAvoidSensor.targets);
		Vector3 accelWall = wallAvoidance.getSteering ();
		Vector3 accelMove = Vector3.zero;

		if (immigrating) {
			accelColl = Vector3.zero;
			accelWall = Vector3.zero;
		}

		//STATES-----------------------------------------------
		switch (state) {
		case "idle":	
			// Zeroing avoidance makes the priority chain below fall through to arrive at
			// movePosition.
			accelColl = Vector3.zero;
			accelWall = Vector3.zero;
			walkScript.stand ();
			break;

		case "move":
			// Leaving the margin snaps the dog onto the edge, and stop() retargets it just ahead,
			// so it settles idle there.
			if (transform.position.x < MIN_X + MARGIN) {
				Vector3 pos = transform.position;
				pos.x = MIN_X + MARGIN;
				transform.position = pos;
				stop ();
			}
			if (transform.position.x > MAX_X - MARGIN) {
				Vector3 pos = transform.position;
				pos.x = MAX_X - MARGIN;
				transform.position = pos;
				stop ();
			}
			if (transform.position.z < MIN_Z + MARGIN) {
				Vector3 pos = transform.position;
				pos.z = MIN_Z + MARGIN;
				transform.position = pos;
				stop ();
			}
			// The far Z edge is not enforced while immigrating, so an incoming dog beyond it isn't
			// snapped back.
			if (!immigrating)
			if (transform.position.z > MAX_Z - MARGIN) {
				Vector3 pos = transform.position;
				pos.z = MAX_Z - MARGIN;
				transform.position = pos;
				stop ();
			}
			
			walkScript.walk();
			accelMove = steeringBasics.arrive (movePosition);

			// Arrival ends immigration by restoring the collider and picking a new destination.
			// Otherwise the dog idles for calmness to twice calmness seconds.
			if (!steeringBasics.moving) {
				if (immigrating) {
					immigrating = false;
					MeshCollider coll = gameObject.GetComponent<MeshCollider>();
					coll.enabled = true;
					state = "move";
					stateCounter = -1f;
					randomDestination ();
				} else {
					state = "idle";
					stateCounter = Random.Range (calmness, calmness*2f);
					me.resetScale ();
				}
			}
			break;

		case "chase":
			walkScript.walk();
			if (chaseTarget == null) {
				stop ();
			} else {
				accelMove = pursue.getSteering (chaseTarget);
				Dog otherDog = chaseTarget.gameObject.GetComponent<Dog>();
				if (otherDog.dead) {
					stop();
				}
			}
			break;

		case "mateTop":
			{
				accelMove = Vector3.zero;
				if (fuckMate != null) {
				if (!fuckMate.dead) {
					gameObject.transform.rotation = Quaternion.Euler (-30f, fuckMate.transform.rotation.eulerAngles.y, fuckMate.transform.rotation.eulerAngles.z);
					Vector3 goalPos = fuckMate.transform.TransformPoint (fuckMate.mesh.vertices [fuckMate.tailVertex]);
					Vector3 offset = this.transform.position - this.transform.TransformPoint (me.mesh.vertices [me.penisVertex]);
					fuckCounter += 0.3f;
					float sinVal = Mathf.Abs (Mathf.Sin (fuckCounter));
					float heightBump = Mathf.Lerp (0f, 1f, sinVal);
					// offset is the gap from this dog's penisVertex to its pivot, so adding it to
					// the mate's tailVertex world position lines the two vertices up. The |sin| of
					// a counter that advances 0.3 per frame adds a vertical bob of 0 to 1.
					transform.position = goalPos + offset;
					transform.Translate (Vector3.up * heightBump, Space.World);
					
					// Pinning both movePositions to the current positions keeps arrive from
					// pulling either dog away afterwards.
					movePosition = gameObject.transform.position;
					fuckMate.gameObject.GetComponent<dogBehavior> ().movePosition = fuckMate.gameObject.transform.position;
					
				} else {
					fuckMate = null;
				}
				}
				break;
			}
			case "mateBottom":
			{
				accelMove = Vector3.zero;
				break;
			}
		}
		//---------------------------------------------------------

		if (accelColl.magnitude > 0.05f && accelColl.magnitude > accelWall.magnitude) {
			accel = accelColl;
		} else if (accelWall.magnitude > 0.05f && accelWall.magnitude >= accelColl.magnitude) {
			accel = accelWall;
		} else if (chaseTarget != null) {
			accel = pursue.getSteering (chaseTarget);
		} else if (fleeTarget != null) {
			accel = evade.getSteering (fleeTarget);
		} else {
			accel = steeringBasics.arrive (movePosition);
		}

		if (state == "mateBottom" || state == "mateTop") {
			accel = Vector3.zero;
			gameObject.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		}

		//movement
		if (walkScript.walkSin > 0f) {
			steeringBasics.steer (accel);
			steeringBasics.lookWhereYoureGoing ();
		} else {
			rb.velocity = Vector3.zero;
		}
	}
}

/// <summary>
/// Acts only when the trigger touches the living dog being chased. Mating needs that dog to be idle
/// and the population to be below MAX_DOGS, and dogs sharing either of their first two ancestors
/// are turned away with stop(). Any other state of the target simply ends the chase.
/// </summary>
void OnTriggerEnter (Collider other)
{
	if (other.tag == "dog") {
		dogBehavior otherBehavior = other.gameObject.GetComponent<dogBehavior> ();
		Dog otherDog = other.gameObject.GetComponent<Dog> ();
		if (!otherDog.dead && otherBehavior.rb == chaseTarget) {
			if (otherBehavior.state == "idle" && main.dogs.Count < main.MAX_DOGS) {
					if (me.ancestors [0] == otherDog.ancestors [0] || me.ancestors [1] == otherDog.ancestors [0]
					    || me.ancestors [0] == otherDog.ancestors [1] || me.ancestors [1] == otherDog.ancestors [1]) {
						stop ();
					} else {
						startSex (otherDog);
					}
					chaseTarget = null;
			} else {
				stop ();
			}
		}
	}
}

public void randomDestination()
{
	// Picks a point inside the field inset by MARGIN, at height 0; e.g. MIN 0, MAX 200 and MARGIN
	// 20 give x and z in 20 to 180.
	movePosition = new Vector3 (Random.Range (MIN_X + MARGIN, MAX_X - MARGIN), 0f, Random.Range (MIN_Z + MARGIN, MAX_Z - MARGIN));
}

public void stop()
{
		// Sets a target just ahead along its heading, clamped to the field. The dog stays in "move",
		// so it arrives and goes idle almost at once.
		float moveDist = 0.2f;
		// Yaw 0 faces +z, so sin gives the x step and cos the z step; e.g. yaw 90 moves the target
		// 0.2 along +x.
		float flotX = transform.position.x + moveDist * Mathf.Sin (transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
		float flotZ = transform.position.z + moveDist * Mathf.Cos (transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
		flotX = Mathf.Clamp (flotX, MIN_X, MAX_X);
		flotZ = Mathf.Clamp (flotZ, MIN_Z, MAX_Z);
		movePosition = new Vector3 (flotX, transform.position.y, flotZ);

		state = "move";
		fleeTarget = null;
		chaseTarget = null;
}

public void freeze()
{
	// Grounds the dog and idles it for exactly 3 seconds with no chase or flee target.
	transform.position = movePosition = new Vector3 (transform.position.x, 0f, transform.position.z);
	if (rb != null) {
		rb.velocity = Vector3.zero;
	}
		stateCounter = 3f;
		state = "idle";
		fleeTarget = null;
		chaseTarget = null;
}

public void land()
{
	state = "idle";
	stateCounter = Random.Range (calmness, calmness*2f);
	movePosition = transform.position;
	transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
	me.resetScale ();
}

public void startSex(Dog otherDog)
{
		G.playDogSound ("sex", gameObject.GetComponent<Dog> (), G.FX_VOLUME*2f);
		main.hasMated = true;
		dogBehavior otherB = otherDog.behavior;

		state = "mateTop";
		otherB.state = "mateBottom";
		stateCounter = SEX_DURATION;

		fuckMate = otherDog;

		Vector3 otherPos = otherDog.transform.position;
		otherPos.y = 0f;
		otherDog.transform.position = otherPos;

		MeshCollider coll = gameObject.GetComponent<MeshCollider>();
		coll.enabled = false;
		coll = otherDog.gameObject.GetComponent<MeshCollider>();
		coll.enabled = false;
		fuckCounter = 0f;

		Vector3 goalPos = fuckMate.transform.TransformPoint (fuckMate.mesh.vertices [fuckMate.tailVertex]);
		censorSphere = Instantiate (censorSpherePrefab);
		censorSphere.transform.position = goalPos;
		// The sphere scale is the mean x scale times 10; e.g. scales of 1 and 1.2 give 11.
		float tempScale = (transform.localScale.x + fuckMate.transform.localScale.x) / 2f * 10f;
		censorSphere.transform.localScale = new Vector3 (tempScale, tempScale, tempScale);

		otherDog.tail.GetComponent<Renderer> ().enabled = false;
}

public void endSex()
{
		// The int Range excludes its max, so the litter is 1 to MAX_LITTER, with each child coming
		// from a separate breed call.
		int numKids = Random.Range (1, main.MAX_LITTER + 1);
		for (int i = 0; i < numKids; i++) {
			me.breed (fuckMate);
		}

		state = "move";
		walkScript.walkAngle = 0f;
		randomDestination ();
		transform.rotation = Quaternion.Euler (0f, transform.rotation.eulerAngles.y, 0f);
		MeshCollider coll = gameObject.GetComponent<MeshCollider>();
		coll.enabled = true;
		Destroy (censorSphere);

		if (fuckMate != null) {
		dogBehavior otherBehavior = fuckMate.gameObject.GetComponent<dogBehavior> ();
		otherBehavior.state = "move";
		otherBehavior.walkScript.walkAngle = 0f;
		fuckMate.transform.rotation = Quaternion.Euler (0f, transform.rotation.eulerAngles.y, 0f);
		otherBehavior.randomDestination ();
		coll = fuckMate.gameObject.GetComponent<MeshCollider>();
		coll.enabled = true;
		fuckMate.tail.GetComponent<Renderer> ().enabled = true;
		}
}

/// <summary>
/// Rolls 0 to 100 inclusive and returns the first index whose running weight total reaches the
/// roll, or -1 if the weights sum to less than the roll.
/// </summary>
public static int RandomWeighted(int[] weights) {
		int index = -1;
		int seed = 0;
		int rand = Random.Range (0, 101);
		for (int i = 0; i < weights.Length && index == -1; ++i) {
			seed += weights [i];
			if (seed >= rand) {
				index = i;
			}
		}
		return index;
	}

/// <summary>
/// Linearly remaps OldValue from one range to another; e.g. map(5, 0, 10, 0, 100) is 50. Equal
/// OldMin and OldMax divide by zero.
/// </summary>
public static float map(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax) {
	float OldRange = (OldMax - OldMin);
	float NewRange = (NewMax - NewMin);
	float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin;
	return NewValue; 
}
}
