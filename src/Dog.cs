using UnityEngine;

/// <summary>
/// A dog's genes, lineage and life. Genes run 0..100. A puppy draws each gene between its parents'
/// and grows up to its scale; past lifeSpan a dog dies, and a little later it disappears so that
/// Main's cleanup removes it.
/// </summary>
public class Dog : MonoBehaviour {
	public int sizeGene;
	public int buildGene;
	public int heightGene;
	public int colorGene;
	public int earGene;

	public float inbreeding;
	public float INBREEDING_THRESHOLD = 20f;

	public int id;
	public Main main;
	public dogBehavior behavior;
	public DragAndDrop dragAndDrop;
	public Walking walking;

	// The grown-up localScale.
	public Vector3 scale = Vector3.one;
	public Mesh mesh;
	public int tailVertex;
	public int penisVertex;
	public GameObject tail;
	public GameObject nose;

	// Parents first, then the parents' parents. Founders get two entries below zero that no other
	// dog has, so they are unrelated to each other.
	public int[] ancestors;

	public bool mature;
	public bool dead;
	public bool disappeared;

	float age;
	public float lifeSpan;
	public float MIN_LIFE = 60f;
	public float MAX_LIFE = 120f;

	float GROW_TIME = 15f;
	float PUPPY_SCALE = 0.5f;
	float DISAPPEAR_TIME = 3f;
	float EXPEL_TIME = 2f;
	// Inbreeding a puppy gets above its parents' average for each ancestor they share.
	float INBREEDING_STEP = 10f;

	// The share of its scale a puppy has grown to: 1 once mature.
	float growth = 1f;
	float deadCounter;
	static int lastFounder;

	/// <summary>
	/// Works on a dog that never started: Main's model dogs stay disabled.
	/// </summary>
	public void Generate(int _sizeGene, int _buildGene, int _heightGene, int _colorGene, int _earGene, float _inbreeding)
	{
		sizeGene = _sizeGene;
		buildGene = _buildGene;
		heightGene = _heightGene;
		colorGene = _colorGene;
		earGene = _earGene;
		inbreeding = _inbreeding;

		// Size sets the whole scale from 0.6 to 1.6; build widens it and height raises it by up to a
		// fifth either way.
		float s = G.map (sizeGene, 0, 100, 0.6f, 1.6f);
		scale = new Vector3 (s * G.map (buildGene, 0, 100, 0.8f, 1.2f), s * G.map (heightGene, 0, 100, 0.8f, 1.2f), s);
		transform.localScale = scale;

		// Colour runs from light tan at 0 to dark brown at 100.
		float c = G.map (colorGene, 0, 100, 1f, 0.2f);
		GetComponent<Renderer> ().material.color = new Color (c, c * 0.8f, c * 0.6f);

		mesh = GetComponent<MeshFilter> ().mesh;
		lifeSpan = Random.Range (MIN_LIFE, MAX_LIFE);
		ancestors = new int[] { --lastFounder, --lastFounder };
	}

	// Update is called once per frame
	void Update () {
		if (dead) {
			deadCounter += Time.deltaTime;
			if (deadCounter > DISAPPEAR_TIME) {
				disappeared = true;
			}
			return;
		}

		age += Time.deltaTime;
		// A puppy grows from PUPPY_SCALE of its scale to all of it over GROW_TIME.
		if (!mature) {
			growth = Mathf.Lerp (PUPPY_SCALE, 1f, age / GROW_TIME);
			walking.scale = scale.y * growth;
			resetScale ();
			mature = age >= GROW_TIME;
		}

		if (age > lifeSpan) {
			// Dies where it stands, on its side.
			dead = true;
			// A top dies mid-mating: its mate is let go as when mating ends.
			if (behavior.state == "mateTop") {
				behavior.endSex ();
			}
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
			transform.rotation = Quaternion.Euler (0f, transform.rotation.eulerAngles.y, 90f);
		}
	}

	// The size for its age: all of scale once grown up.
	public void resetScale()
	{
		transform.localScale = scale * growth;
	}

	/// <summary>
	/// One puppy with mate, placed beside the parents. Each ancestor the parents share, either one
	/// of them included, raises its inbreeding INBREEDING_STEP above their average. A parent that
	/// died during sex (dogBehavior clears a dead mate) gives no puppy.
	/// </summary>
	public void breed(Dog mate)
	{
		if (mate == null || dead) {
			return;
		}
		Dog puppy = main.createDog (inherit (sizeGene, mate.sizeGene), inherit (buildGene, mate.buildGene), inherit (heightGene, mate.heightGene),
		                            inherit (colorGene, mate.colorGene), inherit (earGene, mate.earGene), 0f);

		int shared = 0;
		foreach (int a in ancestors) {
			if (a == mate.id || System.Array.IndexOf (mate.ancestors, a) >= 0) {
				shared++;
			}
		}
		if (System.Array.IndexOf (mate.ancestors, id) >= 0) {
			shared++;
		}
		puppy.inbreeding = Mathf.Min (100f, (inbreeding + mate.inbreeding) / 2f + shared * INBREEDING_STEP);
		puppy.ancestors = new int[] { id, mate.id, ancestors [0], ancestors [1], mate.ancestors [0], mate.ancestors [1] };

		Vector3 pos = mate.transform.position + new Vector3 (Random.Range (-3f, 3f), 0f, Random.Range (-3f, 3f));
		pos.y = 0f;
		puppy.transform.position = pos;
		puppy.growth = PUPPY_SCALE;
		puppy.resetScale ();
		puppy.behavior.movePosition = pos;
	}

	// Between the two parents' genes, both included.
	int inherit(int a, int b)
	{
		return Random.Range (Mathf.Min (a, b), Mathf.Max (a, b) + 1);
	}

	/// <summary>
	/// Main has already taken this dog off its list. It is dead to the others, falls where it was let
	/// go, and goes away shortly after.
	/// </summary>
	public void expel()
	{
		dead = true;
		dragAndDrop.matingTarget = null;
		dragAndDrop.Drop ();
		Destroy (gameObject, EXPEL_TIME);
	}
}
