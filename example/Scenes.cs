// Unity's part, as Unity is not here: the two scenes the game's scripts expect, built in code, with
// blank placeholder meshes, textures and clips. The game's pen spans x 0..100 and z 0..100.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // A fresh player with both scenes registered and the loader loaded.
    public static void Start()
    {
        // Both scene builders are registered before the first load, so each scene is known by name
        // by the time anything asks to load it.
        Host.Reset();
        Host.Register("loader", Loader);
        Host.Register("game", Game);
        Host.Load("loader");
    }

    static void Loader()
    {
        // Only the loader scene's two objects are built here; the intro's clip is set right after
        // its AudioSource is created.
        new GameObject("loader", typeof(nextScene));
        GameObject intro = new GameObject("intro", typeof(AudioSource), typeof(playIntro));
        intro.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("intro");
    }

    static void Game()
    {
        // The object must be named "main": Program and GateBehavior look Main up with
        // GameObject.Find("main").
        Main main = new GameObject("main", typeof(Main)).GetComponent<Main>();
        main.dogPrefab = DogPrefab();
        main.spotlightPrefab = SpotlightPrefab();
        main.wallPrefab = Prefab(new GameObject("wall", typeof(Renderer), typeof(BoxCollider)));
        main.xIconPrefab = Prefab(new GameObject("xIcon", typeof(Renderer)));
        main.normalSky = new Material { name = "normalSky" };
        main.cloudSky = new Material { name = "cloudSky" };

        // Camera.main finds this camera by its MainCamera tag, and Program.OnScreen projects
        // through it. At x -6 it stands just outside the pen's x 0 edge, level with the pen's
        // middle at z 50, facing +x into the pen.
        At(Cam("Main Camera"), new Vector3(-6f, 15f, 50f)).tag = "MainCamera";
        At(Cam("IntroCamera"), new Vector3(-60f, 5f, 0f));
        At(Cam("cloudDogCam"), new Vector3(-120f, 5f, 0f));

        // The title: a crowd of placeholders, each to be replaced by a model dog, and the podium.
        GameObject crowd = At(new GameObject("crowd"), new Vector3(-40f, 0f, -20f));
        // Spot i sits at world z -20 + 25i, so the six spots run from z -20 to z 105, each 25
        // apart.
        for (int i = 0; i < 6; i++)
        {
            GameObject spot = Child(crowd, new GameObject("spot" + i), new Vector3(0f, 0f, 25f * i));
            Child(spot, new GameObject("polySurface1"), Vector3.zero);
        }
        GameObject podium = At(new GameObject("podium"), new Vector3(-70f, 0f, 50f));
        Child(podium, new GameObject("dogPlaceHolder", typeof(Renderer)), new Vector3(0f, 2f, 0f));
        new GameObject("alphaDogContainer");
        At(new GameObject("UIDogz"), new Vector3(1000f, 0f, 1000f));
        At(new GameObject("cloudDogPlaceholder"), new Vector3(-150f, 0f, 0f));
        At(new GameObject("cloudDogPlaceholder2"), new Vector3(-150f, 0f, 0f));

        // The gate stands in the left wall (z 100), a little inside it, so a click meets it first.
        GameObject gate = At(new GameObject("gate", typeof(BoxCollider), typeof(GateBehavior)), new Vector3(34f, 2.5f, 99f));
        // With its centre at y 2.5, the 8 by 5 by 2 box spans y 0 to 5 and z 98 to 100, wholly
        // inside the wall line.
        gate.GetComponent<BoxCollider>().size = new Vector3(8f, 5f, 2f);

        new GameObject("musicObject", typeof(AudioSource));
        new GameObject("ambianceObject", typeof(AudioSource)).GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("ambiance");
        new GameObject("soundObject", typeof(AudioSource));

        // Program finds this object by the name "Canvas" to report whether it is enabled.
        GameObject canvas = Ui(null, "Canvas", typeof(Canvas));
        GameObject subtitles = Ui(canvas, "subtitles", typeof(Text), typeof(AutoType));
        main.subtitlesText = subtitles.GetComponent<Text>();
        // Each similarity Text is nested inside a container that carries the textEffect.
        Ui(Ui(canvas, "SimilarityContainer", typeof(textEffect)), "Similarity", typeof(Text));
        Ui(Ui(canvas, "SimilarityContainer2", typeof(textEffect)), "Similarity2", typeof(Text));
        Ui(canvas, "Inbreeding", typeof(Text));
        Ui(canvas, "Inbreeding2", typeof(Text));
        GameObject title = Ui(canvas, "title");
        for (int i = 0; i < 5; i++)
            Ui(title, "letter" + i, typeof(Image), typeof(letterShake)).GetComponent<letterShake>().delay = 0.2f * i;
        // This only works because Ui gives every object a RectTransform.
        Ui(canvas, "banner", typeof(Image), typeof(rectScroll)).GetComponent<RectTransform>().offsetMax = new Vector2(749f, 0f);
        Ui(canvas, "titleBG", typeof(Image));
        Ui(canvas, "letterboxBottom", typeof(Image), typeof(letterBoxDisappear));
        Ui(canvas, "letterboxTop", typeof(Image), typeof(letterBoxDisappear));
        Ui(canvas, "helpButton", typeof(Image));
        Ui(canvas, "popStat", typeof(Text), typeof(numberRoll));
        Ui(canvas, "idealDog", typeof(Image));
        // The inner "clock" Image is stored on Main, and its "clockbg" parent is not.
        main.clock = Ui(Ui(canvas, "clockbg", typeof(Image)), "clock", typeof(Image)).GetComponent<Image>();
        Ui(canvas, "FFD", typeof(Image));
        Ui(canvas, "helpScreen", typeof(Image));
        Ui(canvas, "mouseClick", typeof(Image));
        // DrawGraph takes this object's position as the graph's origin.
        Ui(canvas, "graph", typeof(DrawGraph));
    }

    // Box-shaped, facing +z, 3 high: vertex 8 is the tail's root and 9 the penis.
    static Dog DogPrefab()
    {
        Mesh mesh = new Mesh { name = "dog" };
        // Corners 0 to 7 make a box spanning x -1 to 1, y 0 to 3 and z -3 to 3. Vertex 8 is at the
        // back top, and vertex 9 is low near the front.
        mesh.vertices = new[] {
            new Vector3(-1f, 0f, -3f), new Vector3(1f, 0f, -3f), new Vector3(-1f, 3f, -3f), new Vector3(1f, 3f, -3f),
            new Vector3(-1f, 0f, 3f), new Vector3(1f, 0f, 3f), new Vector3(-1f, 3f, 3f), new Vector3(1f, 3f, 3f),
            new Vector3(0f, 2.5f, -3f), new Vector3(0f, 1f, 2.5f),
        };
        GameObject dog = new GameObject("dog", typeof(MeshFilter), typeof(Renderer), typeof(Rigidbody), typeof(MeshCollider),
            typeof(SphereCollider), typeof(AudioSource), typeof(Dog), typeof(dogBehavior), typeof(DragAndDrop), typeof(Walking),
            typeof(SteeringBasics), typeof(Flee), typeof(Pursue), typeof(Evade), typeof(CollisionAvoidance), typeof(WallAvoidance),
            typeof(NearSensor), typeof(FollowPath), typeof(TailWag));
        dog.tag = "dog";
        // The filter and the collider are given the same mesh.
        dog.GetComponent<MeshFilter>().sharedMesh = mesh;
        dog.GetComponent<MeshCollider>().sharedMesh = mesh;
        Dog d = dog.GetComponent<Dog>();
        d.tailVertex = 8;
        d.penisVertex = 9;
        // The tail sits exactly on vertex 8, and the nose at the front top, where Speech drops it
        // while talking.
        d.tail = Child(dog, new GameObject("tail", typeof(Renderer)), new Vector3(0f, 2.5f, -3f));
        d.nose = Child(dog, new GameObject("nose"), new Vector3(0f, 2.5f, 3f));
        dogBehavior behavior = dog.GetComponent<dogBehavior>();
        behavior.censorSpherePrefab = Prefab(new GameObject("censorSphere", typeof(Renderer)));
        // The Dog returned is the component on the object that was just handed to Prefab.
        Prefab(dog);
        return d;
    }

    static GameObject SpotlightPrefab()
    {
        GameObject spotlight = new GameObject("spotlight", typeof(Renderer), typeof(spotlightEffect));
        spotlightEffect effect = spotlight.GetComponent<spotlightEffect>();
        effect.spot = new Texture("spot");
        effect.heart = new Texture("heart");
        effect.move = new Texture("move");
        // Program's Show reports "love" only when mainTexture is heart, so starting on spot reads
        // as "no love".
        spotlight.GetComponent<Renderer>().sharedMaterial = new Material { mainTexture = effect.spot };
        return Prefab(spotlight);
    }

    static GameObject Prefab(GameObject g) => Host.Prefab(g);

    static GameObject Cam(string name)
    {
        GameObject g = new GameObject(name, typeof(Camera));
        // A yaw of 90 faces the camera along +x, and a pitch of 20 tilts it downward.
        g.transform.rotation = Quaternion.Euler(20f, 90f, 0f);
        return g;
    }

    static GameObject At(GameObject g, Vector3 position)
    {
        g.transform.position = position;
        return g;
    }

    static GameObject Child(GameObject parent, GameObject g, Vector3 localPosition)
    {
        // The parent is set before localPosition, so the offset is taken relative to the parent.
        // In the other order, reparenting keeps the world position and the offset would end up in
        // world space.
        g.transform.parent = parent.transform;
        g.transform.localPosition = localPosition;
        return g;
    }

    static GameObject Ui(GameObject parent, string name, params Type[] types)
    {
        Type[] all = new Type[types.Length + 1];
        // A RectTransform listed among the constructor's types takes the place of the plain
        // Transform, which UI layout needs.
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        GameObject g = new GameObject(name, all);
        // With a null parent the object stays at the scene root, as the Canvas does.
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }
}
