/*
 * Runs a timed dog-breeding round on a 100 by 100 ground area, with an intro before it and a graph
 * after it. Play moves through the gameState string: "title", then "titleTalk", "intro" and
 * "cloud", each advancing when the AutoType message reports end, then "game", then "end". Holding
 * the mouse or Escape during the intro calls SkipIntro, which jumps straight to StartGame. During
 * "game", Update spawns immigrants through the open gate, picks dogs under the cursor, and handles
 * drag, drop, expel and mating snap. It also pans the camera, and every few seconds samples the
 * population's mean similarity to modelDog into a moving average that feeds the end graph.
 * createDog adds every dog it makes to the shared dogs list, and Update later removes dogs flagged
 * disappeared, so rejected candidates are cleaned up there.
 */
using Vectrosity;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic; // needed to use List features
using UnityEngine.UI; // needed to draw Text

public class Main : MonoBehaviour
{

    /// <summary>
    /// Length of the round in seconds; Start overwrites any inspector value with 180.
    /// </summary>
    public float TIME;

    public Dog dogPrefab;
    public GameObject spotlightPrefab;
    public GameObject wallPrefab;
    /// <summary>
    /// Ground plane at y = 0 that the cursor ray is cast onto; built in StartGame.
    /// </summary>
    public Plane abstractPlane;
    /// <summary>
    /// Built in StartGame with normal Vector3.left and distance TOP + OUTSIDE_MARGIN, which gives
    /// the plane x = 105, five units beyond the far wall. A dragged dog is lifted against it when
    /// the cursor leaves the ground.
    /// </summary>
    public Plane verticalPlane;

    /// <summary>
    /// Cursor point on the ground plane for this frame, or VECTOR_NULL when the ray misses it.
    /// </summary>
    public Vector3 planePoint;

    public Vector3 verticalPoint;
    //mouse over object
    public GameObject hand;

    public int INITIAL_DOGS = 5;
    public int MAX_DOGS = 10;

    public int MAX_IMMIGRATION_DOGS = 20;

    /// <summary>
    /// Radius in world units around the cursor within which a dragged dog snaps onto a mate.
    /// </summary>
    private float SNAP_DISTANCE = 6f;
    /// <summary>
    /// Sentinel meaning "no point"; planePoint and verticalPoint are reset to it every frame and
    /// compared against it.
    /// </summary>
    private Vector3 VECTOR_NULL = new Vector3(-1f, -1f, -1f);

    /// <summary>
    /// Bounds in seconds of the random wait between immigration attempts.
    /// </summary>
    public float immigrationMin = 1;
    public float immigrationMax = 2;
    /// <summary>
    /// A new immigrant is kept only if its similarity to modelDog is below this value; the starting
    /// dogs must be below INITIAL_SIMILARITY.
    /// </summary>
    public float MAX_SIMILARITY = 60;
    public float INITIAL_SIMILARITY = 40;
    /// <summary>
    /// Divisor for the summed gene differences in computeSimilarity; 2 means every two points of
    /// total difference cost one percent.
    /// </summary>
    public float SIMILARITY_TOLERANCE = 2;

    public int MAX_LITTER = 3;

    //The 'cut point' for randomly generating dog genes - ensures variation
    public int GEN_CUT = 10;
    //core dog attributes
    public List<Dog> dogs;

    /// <summary>
    /// Next id handed out by createDog; reset to 0 in StartGame.
    /// </summary>
    public int dogId;

    //the dog currently being dragged
    public Dog draggedDog;

    //the dog currently selected by the mouse
    public Dog rolledDog;

    //the dog selected by the mouse last frame
    public Dog prevRolledDog;

    //the dog selected matingDog by the mouse last frame
    public Dog prevMatingDog;

    //the dog selected for mating
    public Dog matingDog;

    /// <summary>
    /// The dog the UI copy (currentDog) was last made from, so the copy is rebuilt only when the
    /// pointed-at dog changes.
    /// </summary>
    private Dog GUIdog;

    /// <summary>
    /// Far x edge of the area; despite its name it bounds x, so the area spans x 0 to 100.
    /// </summary>
    private float TOP = 100;
    /// <summary>
    /// Far z edge of the area, so the area spans z 0 to 100 together with RIGHT.
    /// </summary>
    private float LEFT = 100;
    //Area boundaraies
    private float BOTTOM = 0;
    /// <summary>
    /// Near z edge, paired with BOTTOM as the near x edge; both are 0.
    /// </summary>
    private float RIGHT =  0;
    //Area margins
    private float MARGIN = 10f;
    /// <summary>
    /// Keeps the camera's z at least this far inside the area edges when it is clamped at the end
    /// of Update.
    /// </summary>
    private float CAMERA_MARGIN = 10f;
    /// <summary>
    /// Height at which the spotlight is placed, just above the ground to avoid z-fighting with it.
    /// </summary>
    private float SPOTLIGHT_Y = 0.01f;
    /// <summary>
    /// How far past the area edges the ground cursor point may go before it is clamped.
    /// </summary>
    private float OUTSIDE_MARGIN = 5f;
    /// <summary>
    /// Screen pixels of camera drag per world unit: 30 horizontal pixels move the camera one unit
    /// in z, and 20 vertical pixels move it one unit in x.
    /// </summary>
    private float DRAG_X_DIVIDER = 30f;
    private float DRAG_Y_DIVIDER = 20f;

    public GameObject spotlight;
    public spotlightEffect SLEffect;

    /// <summary>
    /// Countdown to the next immigration attempt; it is reset only when it drops below zero and the
    /// population is below MAX_IMMIGRATION_DOGS.
    /// </summary>
    public float timeToImmigrant = 0f;

    /// <summary>
    /// The four invisible boundary walls built in Start.
    /// </summary>
    private GameObject topWall;

    private GameObject bottomWall;
    //right and left are actually front and back
    private GameObject leftWall;


    private GameObject rightWall;
    //on the smaller-z size of the front wall
    private Vector3 entryPoint = new Vector3(34, 0.0f, 110);

    //main camera and position
    public GameObject cameraObject;
    public Camera cameraComponent;

    //gate and position
    public GameObject gateObject;

    // is the cursor outside the play area?
    public bool outside;
    /// <summary>
    /// True this frame when the cursor ray misses the ground plane, for example when pointing above
    /// the horizon.
    /// </summary>
    public bool above;
    //mouse input controls

    private bool cameraDrag;
    /// <summary>
    /// True while the left button is held with a dog being dragged; it enables edge panning and the
    /// expel icon.
    /// </summary>
    private bool dogDrag;

    /// <summary>
    /// Screen point where the current camera drag began; the drag delta is measured from it.
    /// </summary>
    private Vector2 cameraDragPoint;

    /// <summary>
    /// Camera position at the start of the drag; each frame's position is recomputed from this plus
    /// the delta, so the pan does not accumulate drift.
    /// </summary>
    private Vector3 cameraDragPosition;

    private Vector3 spotlightDragPosition;

    /// <summary>
    /// Rounded mean similarity to modelDog over the living population at the last sample.
    /// </summary>
    public float popDogness;

    //pin to camera
    public GameObject xIconPrefab;

    public GameObject xIcon;

    public Dog modelDog;


    public Dog currentDog;

    public Text similarityField;

    public Text similarityField2;

    public Text inbreedingField;

    public Text inbreedingField2;

    public float labelHeight = 1f;
    public float labelMargin = 100f;

    public Text subtitlesText;
    public AutoType message;

    public Text populationField;
    /// <summary>
    /// Ring of the last SMA_SAMPLES popDogness values, oldest first; -1 marks an empty slot.
    /// </summary>
    public float[] samples;

    /// <summary>
    /// Moving average of the non-empty samples. smaConter counts down to the next sample.
    /// </summary>
    public float sma = 0;
    public float smaConter = 0;

    /// <summary>
    /// Highest single-dog similarity seen this round; it only grows.
    /// </summary>
    public int doggestDog = 0;

    public float time = 0;
    public Image clock;

    //intro
    public GameObject introCameraObject;

    public GameObject dogPlaceHolder;

    public GameObject crowd;

    public GameObject cloudCameraObject;

    public Vector3 mouseDelta = Vector3.zero;
    private Vector3 pMouse = Vector3.zero;

    /// <summary>
    /// Local position of the reference dog under UIDogz; the UI copy of the pointed-at dog sits 6
    /// units further in z.
    /// </summary>
    public Vector3 MODEL_DOG = new Vector3(0.9208984f, -10.2f, -16.47942f);


    //sky	
    public Material normalSky;

    public Material cloudSky;

    //end stuff

    public GameObject endScreen;

    /// <summary>
    /// Rounded moving-average values recorded every sampleInterval and handed to DrawGraph when the
    /// round ends.
    /// </summary>
    public List<int> data;

    private int SMA_SAMPLES = 10;

    /// <summary>
    /// Seconds between popDogness samples.
    /// </summary>
    public float SAMPLE_FREQUENCY = 3f;

    public float sampleCount = 0;

    /// <summary>
    /// Seconds between entries in data: TIME / 100, or 1.8 s for a 180 s round, giving about 100
    /// points.
    /// </summary>
    public float sampleInterval;

    /// <summary>
    /// Current phase string; Update dispatches on it.
    /// </summary>
    public string gameState;

    public GameObject popStat;

    public GameObject idealDog;

    public GameObject clockbg;

    //title
    public GameObject titleObject;

    public GameObject titleBG;

    public AudioSource musicSource;

    public GameObject letterboxBottom;

    public GameObject letterboxTop;

    public GameObject mouseClick;

    public GameObject helpButton;

    /// <summary>
    /// Seconds spent on the title; after 5 the click hint appears.
    /// </summary>
    private float mouseClickCounter = 0;

    public bool interfaceOn = true;

    /// <summary>
    /// Set by a mouse press during the intro phases; only after it is set does holding the button
    /// count toward skipping.
    /// </summary>
    private bool mouseTitleUp  = false;

    public AudioSource ambianceSource;


    //FFD

    public GameObject FFD;

    /// <summary>
    /// Seconds the skip input has been held; it reaches FFD_TIME (1 s) to skip and resets to zero
    /// when the input is released.
    /// </summary>
    private float ffd = 0;

    private float FFD_TIME = 1f;

    //help
    public GameObject helpScreen;

    public bool exhibition = false;

    /// <summary>
    /// Tutorial flags; the help button is hidden once all four are true, unless in exhibition mode.
    /// </summary>
    public bool hasDragged = false;

    public bool hasMated = false;

    public bool hasExpelled = false;

    public bool hasGated = false;

    // Use this for initialization
    void Start()
    {
        // Builds the four invisible walls from the area bounds: wall thickness is 1, height is WH,
        // and the x walls span the full z range centred at z = 50. It then fills the crowd with
        // random display dogs, creates modelDog, and copies it onto the placeholder with its
        // steering and collider disabled so it stays still. It finds the UI objects and hides all
        // but the title, then queues two barks sized by the model's size gene. GEN_CUT keeps every
        // random gene in 10 to 89, because the int Random.Range excludes its upper bound.
        G.Init();
        TIME = 180f;

        float WH = 5;
		
		topWall = Instantiate(wallPrefab);
		topWall.transform.position = new Vector3(TOP,WH/2,(LEFT-RIGHT)/2);
		topWall.transform.localScale = new Vector3 (1, WH, LEFT-RIGHT);
		topWall.name = "top";
		topWall.GetComponent<Renderer> ().enabled = false;

		bottomWall = Instantiate(wallPrefab);
		bottomWall.transform.position = new Vector3(BOTTOM,WH/2,(LEFT-RIGHT)/2);
		bottomWall.transform.localScale = new Vector3 (1,WH,LEFT-RIGHT);
		bottomWall.name = "bottom";
		bottomWall.GetComponent<Renderer> ().enabled = false;
		 
		leftWall = Instantiate(wallPrefab);
		leftWall.transform.position = new Vector3((TOP-BOTTOM)/2,WH/2,LEFT);
		leftWall.transform.localScale = new Vector3 (TOP-BOTTOM,WH,1);
		leftWall.name = "left";
		leftWall.GetComponent<Renderer> ().enabled = false;
		 
		rightWall = Instantiate(wallPrefab);
		rightWall.transform.position = new Vector3((TOP-BOTTOM)/2,WH/2,RIGHT);
		rightWall.transform.localScale = new Vector3 (TOP-BOTTOM,WH,1);
		rightWall.name = "right";
		rightWall.GetComponent<Renderer> ().enabled = false;

		crowd = GameObject.Find ("crowd");
		
        foreach (Transform child in crowd.transform)
        {
			Dog dog = createModelDog(UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),
			                          UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),
			                          UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),0);
			dog.transform.parent = child;
			dog.transform.localPosition = Vector3.zero;
            Destroy(child.FindChild("polySurface1").gameObject);
            dog.transform.localRotation = Quaternion.identity;
			
        }


		dogPlaceHolder = GameObject.Find ("dogPlaceHolder");

		modelDog = createModelDog(UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),
		                          UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),
		                          UnityEngine.Random.Range(GEN_CUT,100-GEN_CUT),0);
		modelDog.transform.parent = GameObject.Find("UIDogz").transform;
        modelDog.transform.rotation = Quaternion.Euler(0, -90f , 0);
        modelDog.transform.localPosition = MODEL_DOG;



		// The placeholder shows the same five genes as modelDog, so the intro presents the target
		// dog.
		Dog placeHolderDog = createModelDog (modelDog.sizeGene, modelDog.buildGene, modelDog.heightGene, modelDog.colorGene, modelDog.earGene, 0);
     
		placeHolderDog.transform.parent = dogPlaceHolder.transform;
		placeHolderDog.transform.localPosition = Vector3.zero;
		dogPlaceHolder.GetComponent<Renderer>().enabled = false;
		placeHolderDog.transform.localRotation = Quaternion.identity;
		
		placeHolderDog.GetComponent<Flee>().enabled = false;
		placeHolderDog.GetComponent<Pursue>().enabled = false;
		placeHolderDog.GetComponent<Evade>().enabled = false;
		placeHolderDog.GetComponent<CollisionAvoidance>().enabled = false;
		placeHolderDog.GetComponent<WallAvoidance>().enabled = false;
		placeHolderDog.GetComponent<MeshCollider>().enabled = false;

		placeHolderDog.gameObject.AddComponent<Speech>();
		// The subtitle typer speaks through the placeholder's Speech component.
		subtitlesText.GetComponent<AutoType>().speech = placeHolderDog.gameObject.GetComponent<Speech>();
		
		Vector3 polePos = placeHolderDog.transform.position;
		polePos.y = G.map(modelDog.sizeGene,0,100,1,0);
		GameObject.Find("alphaDogContainer").transform.position = polePos;

        message = subtitlesText.GetComponent<AutoType>();
        message.modelDog = modelDog;


        cameraObject = GameObject.Find("Main Camera");
		introCameraObject = GameObject.Find ("IntroCamera");
		cloudCameraObject = GameObject.Find ("cloudDogCam");

		cameraComponent = cameraObject.GetComponent<Camera>();

		endScreen = GameObject.Find ("graph");
		endScreen.SetActive (false);

		titleBG = GameObject.Find ("titleBG");
		musicSource = GameObject.Find ("musicObject").GetComponent<AudioSource>();
		ambianceSource = GameObject.Find ("ambianceObject").GetComponent<AudioSource>();


        similarityField = GameObject.Find("Similarity").GetComponent<Text>();
        similarityField.text = string.Empty;

        similarityField2 = GameObject.Find("Similarity2").GetComponent<Text>();
        similarityField2.text = string.Empty;

        inbreedingField = GameObject.Find("Inbreeding").GetComponent<Text>();
        inbreedingField.enabled = false;

        inbreedingField2 = GameObject.Find("Inbreeding2").GetComponent<Text>();
        inbreedingField2.enabled = false;

     
		titleObject = GameObject.Find ("title");
		letterboxBottom = GameObject.Find("letterboxBottom");
		letterboxTop = GameObject.Find("letterboxTop");
		letterboxBottom.SetActive (false);
		letterboxTop.SetActive (false);
		helpButton = GameObject.Find ("helpButton");
		helpButton.SetActive (false);
		popStat = GameObject.Find ("popStat");
		idealDog= GameObject.Find ("idealDog");
		clockbg = GameObject.Find ("clockbg");
		FFD = GameObject.Find("FFD");
		helpScreen = GameObject.Find("helpScreen");
		helpScreen.SetActive (false);
		mouseClick = GameObject.Find ("mouseClick");
		mouseClickCounter = 0;
		popStat.SetActive (false);
		idealDog.SetActive (false);
		clockbg.SetActive (false);
		FFD.SetActive(false);
		mouseClick.SetActive (false);
		mouseTitleUp = false;



		RenderSettings.skybox = cloudSky;
		introCameraObject.SetActive (false);
		cloudCameraObject.SetActive (false);

		cameraObject.SetActive (true);

		gameState = "title";

		// White text during the title; StartGame switches the message to black.
		message.COLOR = "FFFFFFFF";
		message.NO_COLOR = "FFFFFF00";

		// Size gene below 33 gives "small", 33 to 76 gives "med" and 77 or more gives "big"; for
		// example 50 selects the medium barks.
		string type = "big";
		if(modelDog.sizeGene < 33)
		{
			type = "small";
		}else if(modelDog.sizeGene < 77){
			type = "med";
		}
		// Two barks, 0.4 s and 0.7 s after start, use clip indices 0 and 1.
		StartCoroutine(titleSound(0.4f,type,0));
		StartCoroutine(titleSound(0.7f,type,1));

		ambianceSource.Stop ();
    }


    private void StartGame()
    {
        // Resets the round state and spawns INITIAL_DOGS starting dogs. Each gets up to 10
        // attempts at a dog whose similarity to modelDog is below INITIAL_SIMILARITY. A rejected
        // dog is already in dogs, so it is flagged disappeared and dead and removed by Update's
        // cleanup. If all 10 attempts fail, the last dog is flagged too, so fewer than
        // INITIAL_DOGS may start.
        planePoint = Vector3.zero;
		FFD.SetActive (false);

		time = 0;
		popDogness = 0;
		doggestDog = 0;

		Physics.gravity = new Vector3 (0, -40, 0);

        dogId = 0;

        dogs = new List<Dog>();

        for (int i = 0; i < INITIAL_DOGS; i++)
        {

		
            bool genOk = false;
            int genTries = 0;
            while (!genOk && genTries < 10)
            {
                Dog dog = createDog(UnityEngine.Random.Range(0,100), UnityEngine.Random.Range(0,100), UnityEngine.Random.Range(0,100), UnityEngine.Random.Range(0,100), UnityEngine.Random.Range(0, 100), 0);
				dog.mature = true;
				// Starting dogs get a random remaining life between a third of MIN_LIFE and
				// MAX_LIFE, so the population does not all age out together.
				dog.lifeSpan = UnityEngine.Random.Range(dog.MIN_LIFE/3f,dog.MAX_LIFE);
                if (computeSimilarity(this.modelDog, dog) < INITIAL_SIMILARITY)
                {
                    genOk = true;
                }
                else
                {
                    dog.disappeared = true;
                    dog.dead = true;
                }
                genTries++;
            }
        }

		abstractPlane = new UnityEngine.Plane (Vector3.up, 0);
		verticalPlane = new UnityEngine.Plane(Vector3.left,TOP + OUTSIDE_MARGIN);
	
	
		gateObject = GameObject.Find("gate");
		
		Vector3 cloudPos = cameraObject.transform.position;
		// Centres the camera on the area's z midpoint and faces it along +x, tilted down 20
		// degrees.
		cloudPos.z = (LEFT - RIGHT)/2;
		cameraObject.transform.position = cloudPos;
		
		cameraObject.transform.rotation = Quaternion.Euler(20,90,0);
		
		spotlight = Instantiate(spotlightPrefab);
		SLEffect = spotlight.GetComponent<spotlightEffect>(); 
		
	

		timeToImmigrant = immigrationMax;

		// Every slot starts at -1 so the average ignores slots not yet filled.
		samples = new float[SMA_SAMPLES];
		for(int a = 0 ; a < samples.Length ; a ++){
			
			samples[a] = -1;
		}
		smaConter = SAMPLE_FREQUENCY;

		data = new List<int>();

		sampleInterval = TIME / 100;
		sampleCount = 0;
		
		popStat.SetActive (true);
		idealDog.SetActive (true);
		clockbg.SetActive (true);
		helpButton.SetActive (true);
		message.Stop ();	
		StartCoroutine(AudioFade.FadeIn(ambianceSource, 2f, 0.5f));
		message.COLOR = "000000FF";
		message.NO_COLOR = "00000000";
    }

    // Update is called once per frame
    private void Update()
    {

		// Skip-intro handling runs before the phase switch, so the click that leaves "title" is
		// seen while the state is still "title" and does not set mouseTitleUp. A new press is
		// needed before holding counts toward the skip.
		if (gameState == "titleTalk" || gameState == "intro" || gameState == "cloud"|| gameState == "podium" ) {

			if(Input.GetMouseButtonDown (0) && !mouseTitleUp ) {
				mouseTitleUp = true;
				
			}
			if(Input.GetKey(KeyCode.Escape) || (Input.GetMouseButton(0) && mouseTitleUp ) ) {
				FFD.SetActive(true);
				ffd+= Time.deltaTime;
				
				// Fills the skip ring from 0 to 1 over FFD_TIME seconds of holding.
				float fillAmount = G.map(ffd,0,FFD_TIME,0,1f);
				
				FFD.GetComponent<Image>().fillAmount = fillAmount;
				if(ffd >FFD_TIME){
					
					SkipIntro ();
					
				}
			} else {
				FFD.SetActive(false);
				ffd =0;
			}
			
		}


		if (gameState == "title") {
			if(Input.GetKey(KeyCode.Escape))
			{
				Application.Quit();
			}
			mouseClickCounter +=Time.deltaTime;
			if(mouseClickCounter > 5){
				mouseClick.SetActive(true);
			}
			if(Input.GetMouseButtonDown (0)){
				message.SpellSequence(G.SPEECH_TITLE);
				gameState = "titleTalk";
				musicSource.PlayOneShot(G.wagner,1f);
				musicSource.PlayOneShot(G.timpani,1f);
				mouseClick.SetActive(false);
			}

		} else if (gameState == "titleTalk") {

			// Each intro phase advances only when the typer reports that its speech sequence has
			// ended.
			if(message.end){
				titleObject.SetActive(false);
				introCameraObject.SetActive (true);
				
				titleBG.SetActive(false);
				gameState = "intro";
				message.COLOR = "FFFFFFFF";
				message.NO_COLOR = "FFFFFF00";
				message.field.text = string.Empty;
				
				message.SpellSequence(G.SPEECH);
				letterboxBottom.SetActive(true);
				letterboxTop.SetActive(true);
				
				
				
			}

		} else if (gameState == "intro") {

			if(message.end){
				gameState = "cloud";
				
				GameObject cloudHolder = GameObject.Find("cloudDogPlaceholder");
				Dog placeHolderDog2 = createModelDog (modelDog.sizeGene, modelDog.buildGene, modelDog.heightGene, modelDog.colorGene, modelDog.earGene, 0);
				placeHolderDog2.transform.parent = cloudHolder.transform;
				placeHolderDog2.transform.localPosition = Vector3.zero;
				GameObject.Find("cloudDogPlaceholder2").SetActive(false);
				placeHolderDog2.transform.localRotation = Quaternion.identity;
				introCameraObject.SetActive(false);
				cloudCameraObject.SetActive(true);
				
				message.SpellSequence(G.SPEECH2);
				
				
				
				RenderSettings.skybox = cloudSky;
				
				
				
			}
			
		} else if (gameState == "cloud") {
			
			if(message.end){
				// Clears the intro crowd and podium before play starts.
				foreach (Transform child in crowd.transform)
				{
					Destroy(child.gameObject);
				}
				
				Destroy(GameObject.Find("podium"));

				introCameraObject.SetActive(false);
				cloudCameraObject.SetActive(false);
				letterboxBottom.GetComponent<letterBoxDisappear> ().go();
				letterboxTop.GetComponent<letterBoxDisappear> ().go ();
				StartGame();
				gameState = "game";
			}
			
		} else if (gameState == "game") {
            if (Input.GetKeyDown(KeyCode.I))
            {
                interfaceOn = !interfaceOn;
                GameObject.Find("Canvas").GetComponent<Canvas>().enabled = interfaceOn;
            }
            // In non-exhibition play the help button goes away once the player has done all four
            // tutorial actions.
            if (!exhibition)
            {
                if (hasMated && hasGated && hasDragged && hasExpelled)
                {
                    helpButton.SetActive(false);
                }
            }
			mouseDelta = Input.mousePosition - pMouse;      
			pMouse = Input.mousePosition;
			
			timeToImmigrant -= Time.deltaTime;
			
			// A click closes the help screen and restores timeScale. Update still runs while
			// timeScale is 0, with deltaTime 0, so this click is seen and the round timers stay
			// frozen.
			if (Input.GetMouseButtonDown(0) && helpScreen.activeSelf) {
				helpScreen.SetActive(false);
				Time.timeScale = 1;
			}
			
			// Immigrants arrive at most every immigrationMin to immigrationMax seconds while the
			// population is below MAX_IMMIGRATION_DOGS. If the gate is closed, the attempt is used
			// up without spawning.
			if (timeToImmigrant < 0 && dogs.Count < MAX_IMMIGRATION_DOGS)
			{
				timeToImmigrant = immigrationMin + (UnityEngine.Random.Range(0f, (immigrationMax - immigrationMin)));
				
				
				if (gateObject.GetComponent<GateBehavior>().open)
				{
					
					bool genOk = false;
					//In order to generate dogs that the player can fit into the majority, they need some similarityt
					//with the existing dogs.  So we compute the average size, in genetics, of the dogs in the area and then generate
					//new dogs that are within a constant modifier; this is not a genetic algorithm, which would be interesting, but
					//I dont know if it will work.
					float avgSize = 0f;
					float avgBuild = 0f;
					float avgHeight = 0f;
					float avgColor = 0f;
					float avgEar = 0f;
					
					for (int i = 0; i < dogs.Count; i++)
					{
						Dog doggo = dogs[i];
						avgSize += doggo.sizeGene;
						avgBuild += doggo.buildGene;
						avgHeight += doggo.heightGene;
						avgColor += doggo.colorGene;
						avgEar += doggo.earGene;
					}
					
					// With an empty dogs list these divisions give NaN. Both comparisons in
					// randomizeGene then fail, so the genes come out uniform over 0 to 99.
					avgSize = avgSize / dogs.Count;
					avgBuild = avgBuild / dogs.Count;
					avgHeight = avgHeight / dogs.Count;
					avgColor = avgColor / dogs.Count;
					avgEar = avgEar / dogs.Count;
					
					int genTries = 0;
					while (!genOk && genTries < 10)
					{
						
						// Up to 10 candidates are made at the entry point and sent walking inward.
						// A candidate at or above MAX_SIMILARITY is flagged for cleanup and
						// another is tried.
						Dog dog = createDog(randomizeGene(avgSize), randomizeGene(avgBuild), randomizeGene(avgHeight), randomizeGene(avgColor), randomizeGene(avgEar), 0);
						dog.mature = true;
						dog.transform.position = entryPoint;
						dog.behavior.movePosition = entryPoint;
						dog.behavior.movePosition.z = 88;	
						dog.behavior.Immigrate();
						if (computeSimilarity(modelDog, dog) < MAX_SIMILARITY)
						{
							genOk = true;
						}
						else
						{
							dog.disappeared = true;
							dog.dead = true;
						}
						genTries++;
						
					}
					
				}
			}
			
			Vector3 cameraObjPosition = cameraObject.transform.position;

			Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);


			prevRolledDog = rolledDog;
			rolledDog = null;

			prevMatingDog = matingDog;
			matingDog = null;


			bool showPen = false;
			
			
			// Both rays come from the same screen point, so points found with penRay are read off
			// mouseRay.
			planePoint = VECTOR_NULL;
			
			Ray penRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			float penDistance;
			bool prevAbove = above;
			above = false;
			verticalPoint = VECTOR_NULL;
			
			if (abstractPlane.Raycast(penRay, out penDistance))
			{
				planePoint = mouseRay.GetPoint(penDistance);
			}
			else
			{
				above = true;
			}


			if (verticalPlane.Raycast(penRay, out penDistance))
				verticalPoint = mouseRay.GetPoint(penDistance);

			float CLIP_MARGIN = 3;

			outside = false;
			// Within CLIP_MARGIN (3) of any edge counts as outside, and so dropping there expels
			// the dog. When the ground ray misses, planePoint stays at VECTOR_NULL, whose x of -1
			// also marks outside.
			if (planePoint.x < CLIP_MARGIN)
				outside = true;
			if (planePoint.x > TOP - CLIP_MARGIN)
				outside = true;
			if (planePoint.z < CLIP_MARGIN)
				outside = true;
			if (planePoint.z > LEFT - CLIP_MARGIN)
				outside = true;

			// Clamps the cursor point to 5 units beyond the area, which keeps the snap search and
			// the lifted dog near the fence.
			if (planePoint.x < -OUTSIDE_MARGIN)
				planePoint.x = -OUTSIDE_MARGIN;
			if (planePoint.x > TOP + OUTSIDE_MARGIN)
				planePoint.x = TOP + OUTSIDE_MARGIN;
			if (planePoint.z < -OUTSIDE_MARGIN)
				planePoint.z = -OUTSIDE_MARGIN;
			if (planePoint.z > LEFT + OUTSIDE_MARGIN)
				planePoint.z = LEFT + OUTSIDE_MARGIN;
			
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 100);
			
			float hitDistance = Mathf.Infinity;
			
			float dogDistance = 10;
			
			//Do a raycast and select a dog if it is the closest, mature dog pointed to; if it's a mesh only use it if it's within I
			//some distance (e.g. 10)
			if (!cameraDrag)
			{
				for (int i = 0; i < hits.Length; i++)
				{
					
					RaycastHit hit = hits[i];
					
					// A hit is kept if it is a mature, non-immigrating dog closer than the best so
					// far. Within dogDistance (10), only mesh-collider hits qualify; beyond 10,
					// any collider does. A hit at exactly 10 is never taken. The && groups bind
					// before ||.
					if (hit.collider.gameObject.tag == "dog" &&
					    hit.collider.gameObject.GetComponent<Dog>().mature &&
					    		!hit.collider.gameObject.GetComponent<Dog>().behavior.immigrating &&
					    		hit.distance < hitDistance)
					{
						
						//For dogs of the same rank (either both Mesh or both Capsule), pick closest dog.  For Mesh dogs, pick the closest
						//dog if it's only within a certain distance dogDistance (10); otherwise pick other dogs.
						if (hit.distance < dogDistance && hit.collider.GetType() == typeof(MeshCollider) 
							|| hit.distance > dogDistance)
						{
							rolledDog = hit.collider.gameObject.GetComponent<Dog>();
							hitDistance = hit.distance;
							
						}
						
					}
				}
			}
			
			
			if (rolledDog != null)
			{
				
				if (Input.GetMouseButtonDown(0))
				{
					
					
					if (!rolledDog.dead)
					{
					
						if(rolledDog.behavior.state != "mateBottom" && rolledDog.behavior.state != "mateTop"){
							// Dogs that are mating cannot be picked up. Picking up clears their
							// velocity and chase or flee targets so the drag starts from rest.
							draggedDog = rolledDog;
							showPen = true;

							draggedDog.dragAndDrop.Drag();

							draggedDog.behavior.rb.velocity = Vector3.zero;
							draggedDog.behavior.fleeTarget = null;
							draggedDog.behavior.chaseTarget = null;
							
							draggedDog.resetScale();
							
							G.playDogSound("pickup", draggedDog, G.FX_VOLUME);
						}
					}
				}
				else
				{
					if (!rolledDog.dead) //display pen
					{
					if(rolledDog.behavior.state != "mateBottom" && rolledDog.behavior.state != "mateTop"){
						showPen = true;
						Vector3 penPos = rolledDog.transform.position;
						penPos.y = SPOTLIGHT_Y;
						
						//move the pen in front of the dog
						
						float rotY = rolledDog.transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
						
						float m = map(rolledDog.sizeGene, 0, 100, 0.4f, 0.8f);
						
						penPos.x -= Mathf.Sin(rotY) * m;
						penPos.z -= Mathf.Cos(rotY) * m;
						
						spotlight.transform.position = penPos;
						
						// A hovered dog stands still unless it is falling or already being
						// dragged.
						if (!rolledDog.dragAndDrop.falling && !rolledDog.dragAndDrop.dragged)
						{
							rolledDog.behavior.freeze();
						}
						
					}
					}
				}
			}
			
			
			if (Input.GetMouseButtonUp(0) && draggedDog != null)
			{

				// The UI copy is removed on release so it is rebuilt for whatever is pointed at
				// next.
				if (GameObject.Find("currentDog"))
				{
					Destroy(GameObject.Find("currentDog"));
				}
				

				if (!draggedDog.dead)
				{
					if (!outside)
					{
						draggedDog.dragAndDrop.Drop();
						
						showPen = !outside;
						
						// The drop target keeps the dog's current x and z and sets y to 0, so it
						// lands where it was lifted.
						Vector3 dropPosition = draggedDog.transform.position;
						dropPosition.y = 0;
						draggedDog.dragAndDrop.targetPosition = dropPosition;
						draggedDog = null;
					}
					else
					{
						// Releasing outside the area expels the dog and takes it out of dogs at
						// once, rather than waiting for cleanup.
						draggedDog.expel();
						
						
						G.playDogSound("cry", draggedDog, G.FX_VOLUME / 2f);
						
						dogs.Remove(draggedDog);
						draggedDog = null;

                        hasExpelled = true;
					}
				}
			}
			
			if (Input.GetMouseButton(0) && draggedDog != null && !cameraDrag && !draggedDog.dead)
			{
				
				
				showPen = !outside;
				
				if (planePoint != VECTOR_NULL)
				{
					
					// Finds the nearest dog within SNAP_DISTANCE of the cursor that is alive,
					// mature, not immigrating, not mating and not the dragged dog. This local
					// shadows the matingDog field, which is assigned explicitly below.
					float matingDistance = Mathf.Infinity;
					Dog matingDog = null;
					draggedDog.dragAndDrop.matingTarget = null;
					for (int i = 0; i < dogs.Count; i++)
					{
						
						Dog dog = dogs[i];
						
						if(dog != null){
							if(!dog.behavior.immigrating){
								float dist = Vector3.Distance(planePoint, dog.transform.position);
								
								if (dist < SNAP_DISTANCE && dist < matingDistance && dog != draggedDog && !dog.dead && dog.mature && 
								    dog.behavior.state != "mateBottom" && dog.behavior.state != "mateTop")
								{
									matingDistance = dist;
									matingDog = dog;
									
								}
							}
						}
					
					}
					
					if (matingDog != null)
					{
						// Snaps the cursor point onto the mate, so the spotlight and drag target
						// sit on it.
						planePoint = matingDog.transform.position;
						draggedDog.dragAndDrop.matingTarget = matingDog;
						
						if (!matingDog.dragAndDrop.falling)
						{
							matingDog.behavior.freeze();
						}
						
						this.matingDog = matingDog;
						
						
						// The love spotlight, tail wag and mate message fire only when the snap
						// target changes, not on every frame of the hover.
						if (this.matingDog != prevMatingDog)
						{
							SLEffect.SPOTLIGHT_SIZE = map(this.matingDog.sizeGene, 0, 100, 6, 10);
							SLEffect.OpenLove();

							draggedDog.GetComponent<TailWag>().Wag(3);
							message.Display(G.MATE);
							GameObject.Find("SimilarityContainer2").GetComponent<textEffect>().Open();

						}
					}
					
					Vector3 proj = planePoint;
					proj.y = SPOTLIGHT_Y;
					spotlight.transform.position = proj;
					// Keeps the target's current height, so only x and z follow the cursor here;
					// DRAG_HEIGHT is applied just below.
					planePoint.y = draggedDog.dragAndDrop.targetPosition.y;
					
					
					if(!above)
						draggedDog.dragAndDrop.targetPosition = planePoint;
					
				}
				
				
				
				// Past the far wall or above the horizon, the dog follows the vertical backdrop
				// plane, lifted by DRAG_HEIGHT. Otherwise it hovers at DRAG_HEIGHT over the ground
				// point.
				if (planePoint.x > TOP || above) //raise the dog in the air
				{
					verticalPoint.y += draggedDog.dragAndDrop.DRAG_HEIGHT;
					draggedDog.dragAndDrop.targetPosition = verticalPoint;
				}
				else
				{
					draggedDog.dragAndDrop.targetPosition.y = draggedDog.dragAndDrop.DRAG_HEIGHT;
				}
			}
			
			
			//camera drag
			if (Input.GetMouseButtonDown(0) && rolledDog == null && draggedDog == null)
			{
				cameraDragPoint = Input.mousePosition;
				cameraDrag = true;
				spotlightDragPosition = planePoint;
				cameraDragPosition = cameraObject.transform.position;
                hasDragged = true;

            }
			
			if (Input.GetMouseButton(0) && draggedDog != null)
			{
				dogDrag = true;
			}
			
			
			if (Input.GetMouseButton(0) && cameraDrag)
			{
				Vector2 newDragPoint = Input.mousePosition;
				Vector2 delta = new Vector2(newDragPoint.x - cameraDragPoint.x, newDragPoint.y - cameraDragPoint.y);
				
				cameraObjPosition = cameraObject.transform.position;
				
				// Screen x moves the camera in z and screen y moves it in x, opposite to the drag;
				// for example, dragging 300 px to the right moves it +10 in z.
				cameraObjPosition.z = cameraDragPosition.z + (delta.x / DRAG_X_DIVIDER);
				cameraObjPosition.x = cameraDragPosition.x - (delta.y / DRAG_Y_DIVIDER);
			}
			
			float dv = 10;
			
			float maxPan = 1;
			
			// While a dog is dragged, the camera edge-pans by a fixed amount per frame, not scaled
			// by deltaTime. A ground point between x 50 and 100 adds up to 0.5 in x; at x = 75 it
			// adds 0.25. Within the outer tenth of the screen's left, right or bottom edge, the
			// camera moves up to 1 unit toward that edge.
			if (Input.GetMouseButton(0) && dogDrag && !above)
			{
				if (Input.mousePosition.x != cameraDragPoint.x || Input.mousePosition.y != cameraDragPoint.y)
				{
					if (planePoint != VECTOR_NULL &&
					    planePoint.x > TOP - (TOP / 2) &&
					    planePoint.x < TOP)
					{
						cameraObjPosition.x += map(planePoint.x, TOP - (TOP / 2), TOP, 0, maxPan / 2);
					}

					if (Input.mousePosition.x < Screen.width / dv)
					{
						cameraObjPosition.z += map(Input.mousePosition.x, Screen.width / dv, 0, 0, maxPan);
					}

					if (Input.mousePosition.x > Screen.width - (Screen.width / dv))
					{
						cameraObjPosition.z += map(Input.mousePosition.x, Screen.width - (Screen.width / dv), Screen.width, 0, -maxPan);
					}

					if (Input.mousePosition.y < Screen.height / dv)
					{
						cameraObjPosition.x += map(Input.mousePosition.y, Screen.height / dv, 0, 0, -maxPan);
					}
				}
			}
			
			
			
			if (Input.GetMouseButtonUp(0) && cameraDrag)
			{
				cameraDrag = false;
			}
			
			if (Input.GetMouseButtonUp(0) && dogDrag)
			{
				dogDrag = false;
			}
			// While a dragged dog is over the outside band, an X icon floats 4 scale-heights above
			// it facing the camera, and the expel hint shows.
			if(dogDrag && outside){
				if (xIcon == null)
				{
					xIcon = Instantiate(xIconPrefab);
					xIcon.transform.localScale = draggedDog.transform.localScale;
				}
				Vector3 icoPos = draggedDog.transform.position;
				icoPos.y += 4 * draggedDog.transform.localScale.y;
				xIcon.transform.position = icoPos;
				xIcon.transform.LookAt(cameraObject.transform.position);
				message.Display(G.EXPEL);
			}else if (xIcon != null)
			{
				Destroy(xIcon);
				xIcon = null;
				message.Display(string.Empty);
			}
			
			if (time < TIME)
			{
				time += Time.deltaTime;
				clock.GetComponent<Image>().fillAmount = map(time, 0, TIME, 0f, 1f);
				
				// The round ends on the first frame time passes TIME. Disabling this component
				// stops Update, and the dogs are destroyed 1.5 s later.
				if (time > TIME)
				{

					//all time dependant GUI elements will be deactivated, also give endscreen chance to display any fancy things.
					if(GameObject.Find ("restartGame") != null){
						GameObject.Find ("restartGame").SetActive (false);
					}
					helpButton.SetActive (false);

					endScreen.SetActive (true);
					endScreen.GetComponent<DrawGraph> ().Draw (data);
					
					
					
					musicSource.PlayOneShot(G.endMusic,1);
					gameState = "end";
					StartCoroutine(AudioFade.FadeOut(ambianceSource, 1f)  );
					enabled = false;
					Invoke("DestroyAllDogs", 1.5f);
					
					
					
				}
			}
			else
			{
				clock.GetComponent<Image>().fillAmount = 1;
				
			}
			
			smaConter-=Time.deltaTime;
			// Every SAMPLE_FREQUENCY seconds this pushes the mean population similarity into
			// samples and averages the filled slots. The newest slot is always written with a
			// value of 0 or more, so numSamples is at least 1. For example, with samples of 40 and
			// 50 and the rest at -1, sma is 45.
			if(smaConter < 0){
				smaConter = SAMPLE_FREQUENCY;
				popDogness = 0;
				if (dogs.Count > 0)
				{
					float a = 0;
					for (int i = 0; i < dogs.Count; i++)
					{
						
						Dog dog = dogs[i];
						int s = computeSimilarity(modelDog, dog);
						a += s;
						if (s > doggestDog)
						{
							doggestDog = s;
							
						}
					}
					
					popDogness = Mathf.RoundToInt(a / dogs.Count);
					
				}
				
				samples = shiftArray(samples);
				samples[samples.Length - 1] = popDogness;
				
				int numSamples = 0;
				float sampleSum = 0;
				for(int i = 0 ; i < samples.Length ; i++){
					if(samples[i] != -1){
						numSamples ++;
						sampleSum += samples[i];
					}
				}
				sma = sampleSum/numSamples;
			}
			
			sampleCount += Time.deltaTime;
			// Records the moving average for the end graph every sampleInterval seconds,
			// independent of the 3 s sample clock.
			if(sampleCount > sampleInterval){

				data.Add (Mathf.RoundToInt(sma));
				sampleCount = 0;
			}
			
			// The UI copy shows the dragged dog if there is one, otherwise the living hovered dog.
			Dog toModel = null;
			similarityField.enabled = true;
			if (draggedDog != null)
			{
				toModel = draggedDog;
			}
			else if (rolledDog != null && !rolledDog.dead)
			{
				toModel = rolledDog;
			}
			
			// Destroy and recreate a copy of the current dog only if it's not the same dog that's already been created.  (What's the point? to move it)
			if (GUIdog != toModel)
			{
				
				if (GameObject.Find("currentDog") != null)
				{
					Destroy(GameObject.Find("currentDog"));
					GUIdog = null;
					similarityField.text = string.Empty;
					inbreedingField.enabled = false;
				}
				
				if (toModel != null)
				{
					// The clone is made static by disabling its movement and behaviour scripts.
					// Its similarity is computed on the clone itself.
					currentDog = Instantiate(toModel);
					currentDog.transform.parent = GameObject.Find("UIDogz").transform;
					currentDog.transform.rotation = Quaternion.Euler(0, -90f, 0);
					currentDog.transform.localPosition = MODEL_DOG + new Vector3(0, 0, 6);
					currentDog.transform.localScale = toModel.scale;
					
					currentDog.GetComponent<DragAndDrop>().enabled = false;
					currentDog.GetComponent<dogBehavior>().enabled = false;
					currentDog.GetComponent<Walking>().enabled = false;
					currentDog.GetComponent<SteeringBasics>().enabled = false;
					currentDog.GetComponent<Dog>().enabled = false;
					currentDog.GetComponent<TailWag>().enabled = false;
					currentDog.name = "currentDog";
					GUIdog = toModel;
					
					similarityField.text = computeSimilarity(modelDog, currentDog) + "%";
					
					// Above the dog's threshold, the label reads INBREEDING below 50, HIGH
					// INBREEDING from 50 to below 70, and EXTREME INBREEDING from 70 up.
					if(currentDog.inbreeding > currentDog.INBREEDING_THRESHOLD){
						inbreedingField.enabled = true;
						if (currentDog.inbreeding < 50)
						{
							
							inbreedingField.text = "INBREEDING";
						}
						else if (currentDog.inbreeding < 70)
						{
							
							
							inbreedingField.text = "HIGH INBREEDING";
						}
						else if (currentDog.inbreeding >= 70)
						{
							
							
							inbreedingField.text = "EXTREME INBREEDING";
						}
					}
				}
			}
			
			if (rolledDog != null)
			{
				
				// Spotlight radius goes from 6 to 10 with size gene; for example, 50 gives 8. A
				// mating target set below overrides the hovered dog's size.
				SLEffect.SPOTLIGHT_SIZE = map(rolledDog.sizeGene, 0, 100, 6, 10);
			}
			
			if (this.matingDog != null)
			{
				SLEffect.SPOTLIGHT_SIZE = map(this.matingDog.sizeGene, 0, 100, 6, 10);
			}
			
			// Opens or closes the spotlight to match showPen, and re-opens it when the hovered dog
			// or mate target changes.
			if (SLEffect.open && !showPen)
			{
				SLEffect.Close();
			}
			else if (!SLEffect.open && showPen)
			{
				SLEffect.Open();
				GameObject.Find("SimilarityContainer").GetComponent<textEffect>().Open();
			}
			else if(matingDog == null)
			{
				if (this.prevRolledDog != rolledDog || this.prevMatingDog != this.matingDog)
				{
					SLEffect.Open();
					GameObject.Find("SimilarityContainer").GetComponent<textEffect>().Open();
				}
			}
			
			
			
			// Leaves love mode whenever the pen shows without a mate target.
			if (!cameraDrag && showPen && this.matingDog == null)
			{
				SLEffect.NoLove();
				message.Display(string.Empty);
			}
			
			if (cameraDrag && !outside)
			{
				Vector3 proj = spotlightDragPosition;
				proj.y = SPOTLIGHT_Y;
				spotlight.transform.position = proj;
				SLEffect.Drag();
			}
			else
			{
				SLEffect.NoDrag();
			}
			
			if (similarityField.text != string.Empty && toModel != null)
			{
				// Places the label above the dog's nose, kept labelMargin pixels inside the
				// screen. It scales by camera distance from 1 at 0 units to 0.2 at TOP. map does
				// not clamp, so at 125 units the scale reaches 0.
				float wy = toModel.nose.transform.position.y + labelHeight;
				Vector3 dogPos = new Vector3(toModel.transform.position.x, wy, toModel.transform.position.z);
				Vector3 onScreen = cameraComponent.WorldToScreenPoint(dogPos);
				
				onScreen.x = Mathf.Clamp(onScreen.x, labelMargin, Screen.width - labelMargin);
				onScreen.y = Mathf.Clamp(onScreen.y, labelMargin, Screen.height - labelMargin);
				
				float cameraDis = Vector3.Distance(toModel.transform.position, cameraObject.transform.position);
				float clamp = map(cameraDis, 0, TOP, 1f, 0.2f);
				
				similarityField.transform.localScale = new Vector3(clamp, clamp, clamp);
				
				similarityField.transform.position = onScreen;
				
			}
			
			if (dogDrag && outside)
			{
				similarityField.enabled = false;
				inbreedingField.enabled = false;
			}
			
			similarityField2.text = string.Empty;
			inbreedingField2.enabled = false;
			//Display similarity when mating
			if (draggedDog != null && draggedDog.dragAndDrop.matingTarget != null)
			{
				Dog mate = draggedDog.dragAndDrop.matingTarget;
				similarityField2.text = computeSimilarity(modelDog, mate) + "%";
				float wy = mate.nose.transform.position.y + labelHeight;
				Vector3 dogPos = new Vector3(mate.transform.position.x, wy, mate.transform.position.z);
				Vector3 onScreen = cameraComponent.WorldToScreenPoint(dogPos);
				
				
				onScreen.x = Mathf.Clamp(onScreen.x, labelMargin, Screen.width - labelMargin);
				onScreen.y = Mathf.Clamp(onScreen.y, labelMargin, Screen.height - labelMargin);
				
				float cameraDis = Vector3.Distance(mate.transform.position, cameraObject.transform.position);
				float clamp = map(cameraDis, 0, TOP, 1f, 0.2f);
				
				similarityField2.transform.localScale = new Vector3(clamp, clamp, clamp);
				similarityField2.transform.position = onScreen;
				if (mate.inbreeding > mate.INBREEDING_THRESHOLD)
				{
					inbreedingField2.enabled = true;
				}
				
			}
			
			//clean up the dogs
			for (int i = 0; i < dogs.Count; i++)
			{
				Dog dog = dogs[i];
				if (dog.disappeared)
				{
					
					// Stepping i back after a removal keeps the next dog, which shifts into slot
					// i, from being skipped.
					dogs.Remove(dog);
					Destroy(dog.gameObject);
					Destroy(dog);
					i--;
				}
			}
			
			//control how far backwards the camera some and clamp
			if (cameraObjPosition.x < -6)
			{
				cameraObjPosition.x = -6;
			}
			if (cameraObjPosition.x > TOP / 2)
			{
				cameraObjPosition.x = TOP / 2;
			}
			if (cameraObjPosition.z < CAMERA_MARGIN)
			{
				cameraObjPosition.z = CAMERA_MARGIN;
			}
			if (cameraObjPosition.z > LEFT - CAMERA_MARGIN)
			{
				cameraObjPosition.z = LEFT - CAMERA_MARGIN;
			}
			if (draggedDog == null)
			{
				above = false;
			}
			
			cameraObject.transform.position = cameraObjPosition;
		}


		
		
	}

	/// <summary>
	/// Destroys each dog's GameObject; the dogs list itself is left as it is.
	/// </summary>
	public void DestroyAllDogs(){

		for (int i = 0; i < dogs.Count; i++)
		{
			Dog dog = dogs[i];
			Destroy(dog.gameObject);
		}
		
	}

    /// <summary>
    /// Instantiates a dog, wires its components and area bounds, and generates it from the given
    /// genes. It gives the dog the next id and places it at a random point inside MARGIN, so x and
    /// z fall between 10 and 90. It adds the dog to dogs and returns it; callers may move it
    /// afterwards.
    /// </summary>
    public Dog createDog(int _sizeGene, int _buildGene, int _heightGene, int _colorGene, int _earGene, float _inbreeding)
    {
        Dog dog = Instantiate(dogPrefab);
        
        dog.main = GameObject.Find("main").GetComponent<Main>();
        dog.dragAndDrop = dog.GetComponent<DragAndDrop>();
        dog.behavior = dog.GetComponent<dogBehavior>();
        dog.walking = dog.GetComponent<Walking>();
        dog.behavior.MIN_X = BOTTOM;
        dog.behavior.MAX_X = TOP;
        dog.behavior.MIN_Z = RIGHT;
        dog.behavior.MAX_Z = LEFT;
        dog.behavior.MARGIN = MARGIN;

        dog.Generate(_sizeGene, _buildGene, _heightGene, _colorGene, _earGene, _inbreeding);
        dog.walking.scale = dog.scale.y;
        dog.id = dogId;
        dogId++;
        bool genOk = false;
        int genTries = 0;
        Vector3 pos = Vector3.zero;
        while (!genOk && genTries < 1000)
        {
            pos = new Vector3(UnityEngine.Random.Range(BOTTOM + MARGIN, TOP - MARGIN), 0, UnityEngine.Random.Range(RIGHT + MARGIN, LEFT - MARGIN));

            // positionOk is set true when a living dog is within 6 units; that ends the scan and
            // forces another try. After 1000 tries, the last position is used anyway.
            bool positionOk = false;

            for (int i = 0; i < dogs.Count && !positionOk; i++)
            {
                Dog d = dogs[i];

                if (!d.dead)
                {
                    float dist = Vector3.Distance(pos, d.transform.position);

                    if (dist < 6)
                        positionOk = true;
                }
            }

            if (!positionOk)
                genOk = true;
            genTries++;
        }

        dog.transform.position = pos;
        dog.dragAndDrop.targetPosition = dog.transform.position;

        dogs.Add(dog);

        return dog;
    }

    /// <summary>
    /// Subtracts the summed absolute differences of size, color, build and height genes, divided by
    /// SIMILARITY_TOLERANCE, from 100; the ear gene is not used. Inbreeding above the candidate's
    /// threshold costs one point per unit over. The result is floored at 0 and rounded. For
    /// example, differences of 10, 20, 0 and 10 sum to 40, which divided by 2 gives 20, for a
    /// similarity of 80. With inbreeding 5 over the threshold, the result is 75.
    /// </summary>
    public int computeSimilarity(Dog model, Dog candidate)
    {
        float similarity = 0;

        float dsize = Mathf.Abs(model.sizeGene - candidate.sizeGene);
        float dcolor = Mathf.Abs(model.colorGene - candidate.colorGene);
        float dbuild = Mathf.Abs(model.buildGene - candidate.buildGene);
        float dheight = Mathf.Abs(model.heightGene - candidate.heightGene);

        similarity = 100 - ((dsize + dcolor + dbuild + dheight) / SIMILARITY_TOLERANCE);

        if (candidate.inbreeding > candidate.INBREEDING_THRESHOLD)
        {
            similarity -= (candidate.inbreeding - candidate.INBREEDING_THRESHOLD);
        }

        if (similarity <= 0)
            similarity = 0;

        return Mathf.RoundToInt(similarity);
    }

	private void SkipIntro(){

		// Sets gameState to "game" before StartGame runs, and clears the intro objects that the
		// cloud phase would otherwise remove.
		introCameraObject.SetActive (false);
		cloudCameraObject.SetActive (false);
		letterboxBottom.SetActive (false);
		letterboxTop.SetActive (false);
		gameState = "game";
		FFD.SetActive(false);
		musicSource.Stop();
		message.Stop();
		mouseClick.SetActive (false);
		StartGame ();
		titleObject.SetActive(false);
		titleBG.SetActive(false);
		
		foreach (Transform child in crowd.transform)
		{
			Destroy(child.gameObject);
		}
		
		Destroy(GameObject.Find("podium"));
	}

    public void HelpScreenOn() {
        helpScreen.SetActive(true);
        // Pauses by setting timeScale to 0; Update restores it on the next click while the help
        // screen is active.
        Time.timeScale = 0;
    }

	public void destroyDog(){
		Debug.Log ("Really kill this guy ");
	}

	/// <summary>
	/// Builds a display-only dog with its behaviour scripts disabled. Unlike createDog, it does not
	/// add the dog to dogs, set its area bounds or give it an id.
	/// </summary>
	public Dog createModelDog(int _sizeGene, int _buildGene, int _heightGene, int _colorGene, int _earGene, int _inbreeding){
		
		Dog dog = Instantiate(dogPrefab);
		dog.GetComponent<DragAndDrop>().enabled = false;
		dog.GetComponent<dogBehavior>().enabled = false;
		dog.GetComponent<Walking>().enabled = false;
		dog.GetComponent<SteeringBasics>().enabled = false;
		dog.GetComponent<Dog>().enabled = false;
		dog.GetComponent<TailWag>().enabled = false;
        dog.Generate(_sizeGene,_buildGene,_heightGene,_colorGene,_earGene,_inbreeding);
		
		
		return dog;
	}
	
	
	/// <summary>
	/// Draws a gene from a range shifted by the average's distance from 50. An average of 30 gives
	/// diff 20 and a value from 20 to 100; an average of 70 gives diff 20 and a value from 0 to 80.
	/// An average of exactly 50 keeps the uniform 0 to 99 draw. The float Random.Range includes
	/// both ends, so rounding can reach 100.
	/// </summary>
	public int randomizeGene(float avg)
	{
		int d = UnityEngine.Random.Range(0, 100);
		float diff = 0;
		if (avg < 50)
		{
			diff = 50 - avg;
			d = Mathf.RoundToInt(UnityEngine.Random.Range(diff, 100));
		}
		
		if (avg > 50)
		{
			diff = avg - 50;
			d = Mathf.RoundToInt(UnityEngine.Random.Range(0, 100 - diff));
		}
		
		
		return d;
	}
	
	
	
	private IEnumerator titleSound(float t, string type, int n){
		yield return new WaitForSeconds(t);
		// Plays clip n of the bark set matching the size category after waiting t seconds.
		AudioSource mainSource = GameObject.Find ("soundObject").GetComponent<AudioSource>();
		if (type == "small")
		{
			
			
			mainSource.PlayOneShot(G.barkSmall[n], 1f);
		}
		
		if (type == "med")
		{
			
			
			mainSource.PlayOneShot(G.barkMed[n], 1f);
		}
		
		if (type == "big")
		{
			
			
			mainSource.PlayOneShot(G.barkBig[n], 1f);
		}
	}
	
	/// <summary>
	/// Returns a new array shifted one slot toward index 0, so the oldest value drops off and the
	/// last slot is left at 0. For example, [1, 2, 3] becomes [2, 3, 0]; the caller then overwrites
	/// the last slot.
	/// </summary>
	public static float[] shiftArray(float[] myArray)
	{
		float[] holdArray = new float[myArray.Length];
		
		for (int i = 0; i < myArray.Length; i++)
		{
			if (i < myArray.Length - 1)
			{
				holdArray[i] = myArray[i + 1];
			}
		}
		return holdArray;
	}
	
	public string arrayToString(float[] myArray)
	{
		string myString = string.Empty;
		for (int i = 0; i < myArray.Length; i++)
		{
			// Every element, including the last, is followed by ", ".
			myString += myArray[i] + ", ";
		}
		return myString;
	}
	
	/// <summary>
	/// Linear remap of OldValue from one range to another with no clamping; the target range may be
	/// reversed. For example, map(75, 50, 100, 0, 0.5) gives 0.25. An empty source range, where
	/// OldMin equals OldMax, divides by zero.
	/// </summary>
	public static float map(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
	{
		float OldRange = (OldMax - OldMin);
		float NewRange = (NewMax - NewMin);
		float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin;
		
		return NewValue;
	}
}
