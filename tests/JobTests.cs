/*
 * Plays the game's jobs one fact at a time through the Host loop. Each test reaches a starting
 * point with Title, Game or Scenes.Start and keeps the Main object it gets. It then advances time
 * with Host.Step, Host.Run or RunUntil, and feeds input through Host.SetKey, SetButton, SetMouse
 * and the click, press and mouse-placing helpers. It asserts on Main's fields, on objects found by
 * name, and on AudioSource.log, whose "object: clip" entries are the only trace of sound. Dogs
 * placed with Herd use the pen's ground coordinates, where x and z run from 0 to 100.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job the game offers, played through the example's scenes.
public class JobTests : Play
{
    [Fact]
    public void LoaderPlaysItsSoundAndLoadsTheGame()
    {
        // One frame after the start is enough for the loader to play its intro clip and hand over
        // to the main scene.
        Scenes.Start();
        Host.Step();
        Assert.Contains("intro: intro", AudioSource.log);
        Assert.True(GameObject.Find("loader") == null);
        Assert.True(GameObject.Find("main") != null);
    }

    [Fact]
    public void TitleShowsThePenTheCrowdAndTheIdealDog()
    {
        Main m = Title();
        // The four pen walls stay hidden on the title screen.
        foreach (string wall in new[] { "top", "bottom", "left", "right" })
            Assert.False(GameObject.Find(wall).GetComponent<Renderer>().enabled);
        // Each crowd spot must hold a Dog as its first child and no leftover polySurface1 child.
        foreach (Transform spot in m.crowd.transform)
        {
            Assert.Null(spot.Find("polySurface1"));
            Assert.NotNull(spot.GetChild(0).GetComponent<Dog>());
        }
        Assert.Equal("UIDogz", m.modelDog.transform.parent.name);
        Dog podiumDog = m.dogPlaceHolder.transform.GetChild(0).GetComponent<Dog>();
        Assert.Equal(m.modelDog.sizeGene, podiumDog.sizeGene);
        Assert.NotNull(podiumDog.GetComponent<Speech>());
        // The container's height follows the ideal dog's size, compared to 3 decimals: a sizeGene
        // of 40 gives 1 - 40/100 = 0.6.
        Assert.Equal(1f - m.modelDog.sizeGene / 100f, GameObject.Find("alphaDogContainer").transform.position.y, 3);

        // By 1.2 s the ideal dog has barked twice. The log is filtered to soundObject entries and
        // compared as a sequence, so clip 0 must come before clip 1, both from the size class
        // SizeClass gives.
        Host.Run(1.2f);
        string size = SizeClass(m.modelDog);
        Assert.Equal(new[] { "soundObject: bark" + size + "0", "soundObject: bark" + size + "1" },
            AudioSource.log.Where(s => s.StartsWith("soundObject")));
        foreach (Transform letter in m.titleObject.transform) Assert.False(letter.GetComponent<letterShake>().enabled);
        Assert.True(GameObject.Find("banner").GetComponent<RectTransform>().offsetMin.x < 0f);
        // The click hint is still hidden at 1.2 s but shown by 5.2 s.
        Assert.False(m.mouseClick.activeSelf);
        Host.Run(4f);
        Assert.True(m.mouseClick.activeSelf);

        // Escape on the title screen ends the run within one frame.
        Host.SetKey(KeyCode.Escape, true);
        Host.Step();
        Assert.True(Host.quit);
    }

    [Fact]
    public void AClickRunsTheIntroThroughToTheGame()
    {
        Main m = Title();
        Transform nose = m.dogPlaceHolder.transform.GetChild(0).GetComponent<Dog>().nose.transform;
        // The nose's resting height is read before the click, so its drop can be measured
        // afterwards.
        float rest = nose.localPosition.y;
        Click();
        Assert.Equal("titleTalk", m.gameState);
        Assert.Contains("musicObject: wagner", AudioSource.log);
        Assert.Contains("musicObject: timpani", AudioSource.log);
        // The podium dog starts talking within a second, and the message opens with a white colour
        // tag before the first entry of G.SPEECH_TITLE.
        Assert.True(RunUntil(() => nose.localPosition.y < rest, 1f));
        Assert.StartsWith("<color=#FFFFFFFF>" + G.SPEECH_TITLE[0][0], m.message.field.text);

        // The states must follow each other in order, titleTalk, intro, cloud, game, each within
        // its own time budget: 10, 30 and 30 s.
        Assert.True(RunUntil(() => m.gameState == "intro", 10f));
        Assert.True(m.letterboxTop.activeSelf && m.letterboxBottom.activeSelf);
        Assert.True(RunUntil(() => m.gameState == "cloud", 30f));
        Assert.True(m.cloudCameraObject.activeSelf);
        Assert.NotNull(GameObject.Find("cloudDogPlaceholder").transform.GetChild(0).GetComponent<Dog>());
        Assert.True(RunUntil(() => m.gameState == "game", 30f));
        // The letterbox bars are both gone 0.6 s into the game.
        Host.Run(0.6f);
        Assert.False(m.letterboxTop.activeSelf || m.letterboxBottom.activeSelf);
    }

    [Fact]
    public void HoldingTheMouseForASecondSkipsTheIntro()
    {
        Main m = Title();
        Click();
        // The button is held from just after the click. At 0.5 s the skip gauge is about half full
        // and the talk goes on; by 1.1 s the game has begun and the gauge is hidden.
        Host.SetButton(true);
        Host.Run(0.5f);
        Assert.Equal("titleTalk", m.gameState);
        Assert.InRange(m.FFD.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal("game", m.gameState);
        Assert.False(m.FFD.activeSelf);
    }

    [Fact]
    public void TheGameStartsWithUnlikeFoundersTheHudAndTheAmbiance()
    {
        Main m = Game();
        // Between 1 and INITIAL_DOGS founders, every one of them mature and less similar to the
        // ideal dog than INITIAL_SIMILARITY.
        Assert.InRange(m.dogs.Count, 1, m.INITIAL_DOGS);
        Assert.All(m.dogs, d => Assert.True(d.mature && m.computeSimilarity(m.modelDog, d) < m.INITIAL_SIMILARITY));
        Assert.True(m.popStat.activeSelf && m.idealDog.activeSelf && m.clockbg.activeSelf && m.helpButton.activeSelf);
        Assert.True(m.ambianceSource.isPlaying);
        // At 2.5 s the ambiance has settled at volume 0.5, and the clock's fill equals time over
        // TIME to 4 decimals.
        Host.Run(2.5f);
        Assert.Equal(0.5f, m.ambianceSource.volume);
        Assert.Equal(m.time / m.TIME, m.clock.fillAmount, 4);
    }

    [Fact]
    public void DogsWanderInsideThePenGrowUpAndDieOfOldAge()
    {
        Main m = Game();
        // Closing the gate keeps immigrants from joining m.dogs during the long run.
        GameObject.Find("gate").GetComponent<GateBehavior>().open = false;
        Dog[] herd = m.dogs.ToArray();
        // A long lifeSpan keeps every founder alive for the 20 s, so the indices into herd stay
        // valid.
        foreach (Dog d in herd) d.lifeSpan = 1000f;
        Vector3[] start = herd.Select(d => d.transform.position).ToArray();
        float[] heading = herd.Select(d => d.transform.rotation.eulerAngles.y).ToArray();
        Host.Run(20f);
        // At least one dog has moved more than 5 units, and at least one has turned more than 10
        // degrees.
        Assert.Contains(Enumerable.Range(0, herd.Length), i => Vector3.Distance(herd[i].transform.position, start[i]) > 5f);
        Assert.Contains(Enumerable.Range(0, herd.Length), i => Mathf.Abs(herd[i].transform.rotation.eulerAngles.y - heading[i]) > 10f);
        Assert.All(m.dogs, d => Assert.True(d.transform.position.x >= 0f && d.transform.position.x <= 100f
            && d.transform.position.z >= 0f && d.transform.position.z <= 100f));
        Assert.Contains(m.dogs, d => d.behavior.state == "idle");
        // With herd[1] set 5 units along x from herd[0], one frame is enough for herd[0]'s
        // NearSensor to list herd[1]'s rigidbody.
        herd[1].transform.position = herd[0].transform.position + new Vector3(5f, 0f, 0f);
        Host.Step();
        Assert.Contains(herd[1].behavior.rb, herd[0].GetComponent<NearSensor>().targets);

        // The puppy is read as the last dog, so breed must append it to m.dogs.
        herd[0].breed(herd[1]);
        Dog puppy = m.dogs.Last();
        Host.Step();
        Assert.False(puppy.mature);
        // A new puppy is drawn smaller than its full scale and is mature within 16 s.
        Assert.True(puppy.transform.localScale.x < puppy.scale.x);
        Host.Run(16f);
        Assert.True(puppy.mature);

        // A lifeSpan of zero kills the dog on the next frame. Within 4 s it is destroyed, so it
        // compares equal to null, and it is gone from m.dogs.
        herd[1].lifeSpan = 0f;
        Host.Step();
        Assert.True(herd[1].dead);
        Host.Run(4f);
        Assert.True(herd[1] == null);
        Assert.DoesNotContain(m.dogs, d => ReferenceEquals(d, herd[1]));
    }

    [Fact]
    public void AChasingDogThatTouchesItsIdleTargetMatesAndPuppiesFollow()
    {
        Main m = Game();
        // Five dogs: pair[0] and pair[1] share z 50, 35 units apart in x; the other three are kept
        // for the second half.
        Dog[] pair = Herd(new Vector3(30f, 0f, 50f), new Vector3(65f, 0f, 50f),
            new Vector3(30f, 0f, 20f), new Vector3(65f, 0f, 20f), new Vector3(30f, 0f, 80f));
        Chase(pair[0], pair[1]);
        Assert.True(RunUntil(() => pair[0].behavior.state == "mateTop", 20f));
        Assert.Equal("mateBottom", pair[1].behavior.state);
        // During mating the top dog carries a censor sphere and the bottom dog's tail is hidden.
        // After 3.5 s there are 1 to MAX_LITTER puppies whose ancestors are top then bottom, and
        // the tail is shown again.
        Assert.True(pair[0].behavior.censorSphere != null);
        Assert.False(pair[1].tail.GetComponent<Renderer>().enabled);
        Host.Run(3.5f);
        Dog[] puppies = m.dogs.Where(d => d.ancestors[0] == pair[0].id && d.ancestors[1] == pair[1].id).ToArray();
        Assert.InRange(puppies.Length, 1, m.MAX_LITTER);
        Assert.True(pair[1].tail.GetComponent<Renderer>().enabled);

        // A partner that dies mid-mating gives no puppy, and the other is let go.
        pair[0].transform.position = new Vector3(65f, 0f, 80f);
        // pair[0] is moved level with pair[4] at z 80 and frozen with a large stateCounter before
        // pair[4] is sent after it.
        pair[0].behavior.freeze();
        pair[0].behavior.stateCounter = 100f;
        Chase(pair[2], pair[3]);
        Chase(pair[4], pair[0]);
        Assert.True(RunUntil(() => pair[2].behavior.state == "mateTop" && pair[4].behavior.state == "mateTop", 20f));
        // One partner of each couple dies at once: the bottom of one couple (pair[3]) and the top
        // of the other (pair[4]). A frame later the surviving bottom, pair[0], moves again with
        // its collider and tail back, and pair[4]'s censor sphere is gone.
        pair[3].lifeSpan = pair[4].lifeSpan = 0f;
        Host.Step();
        Assert.Equal("move", pair[0].behavior.state);
        Assert.True(pair[4].behavior.censorSphere == null);
        Assert.True(pair[0].GetComponent<MeshCollider>().enabled && pair[0].tail.GetComponent<Renderer>().enabled);
        // The surviving top, pair[2], is let go the same way by 3.5 s, and neither couple leaves a
        // puppy.
        Host.Run(3.5f);
        Assert.Equal("move", pair[2].behavior.state);
        Assert.True(pair[2].behavior.censorSphere == null);
        Assert.True(pair[2].GetComponent<MeshCollider>().enabled);
        Assert.DoesNotContain(m.dogs, d => d.ancestors[0] == pair[2].id || d.ancestors[0] == pair[4].id);
    }

    [Fact]
    public void HoveringADogOpensThePenFreezesItAndLabelsIt()
    {
        Main m = Game();
        // The neighbour's touch sphere, not its body, lies across the ray nearer than the dog.
        Dog[] herd = Herd(new Vector3(40f, 0f, 50f), new Vector3(37f, 0f, 55f));
        Dog dog = herd[0];
        // An inbreeding of 60 is high enough to show the HIGH INBREEDING label.
        dog.inbreeding = 60f;
        MouseOn(dog);
        Host.Run(0.1f);
        Assert.True(m.SLEffect.open);
        Assert.Equal("idle", dog.behavior.state);
        // Only the hovered dog has its stateCounter brought down to 3 or less, which shows the
        // hover picked it and not the neighbour.
        Assert.True(dog.behavior.stateCounter <= 3f);
        Assert.True(herd[1].behavior.stateCounter > 3f);
        Assert.Equal(m.computeSimilarity(m.modelDog, dog) + "%", m.similarityField.text);
        Assert.Equal("HIGH INBREEDING", m.inbreedingField.text);
        Assert.True(m.inbreedingField.enabled);
        // The dog shown in the panel copies the hovered dog's genes.
        Assert.Equal(dog.sizeGene, GameObject.Find("currentDog").GetComponent<Dog>().sizeGene);
    }

    [Fact]
    public void APressedDogFollowsTheCursorAndLandsWhenLetGo()
    {
        Main m = Game();
        Dog dog = Herd(new Vector3(40f, 0f, 50f))[0];
        // A sizeGene of 20 makes the pickup clip the small one.
        dog.sizeGene = 20;
        MouseOn(dog);
        Host.Step();
        Press();
        Assert.True(dog.dragAndDrop.dragged);
        Assert.Contains("dog(Clone): pickupSmall", AudioSource.log);
        MouseAt(new Vector3(30f, 0f, 60f));
        Host.Run(0.2f);
        // After 0.2 s the dog hangs over the cursor's ground point at DRAG_HEIGHT, within 0.01.
        Assert.True(Vector3.Distance(new Vector3(30f, dog.dragAndDrop.DRAG_HEIGHT, 60f), dog.transform.position) < 0.01f);
        // Once released, the dog falls, and it lands at height 0 within a second.
        Release();
        Assert.True(dog.dragAndDrop.falling);
        Host.Run(1f);
        Assert.False(dog.dragAndDrop.falling);
        Assert.Equal(0f, dog.transform.position.y);
    }

    [Fact]
    public void ADogLetGoOverThePenEdgeIsExpelled()
    {
        Main m = Game();
        Dog dog = Herd(new Vector3(40f, 0f, 50f))[0];
        MouseOn(dog);
        Host.Step();
        Press();
        // z 1 lies at the pen's edge, which makes the X icon and the EXPEL message appear.
        MouseAt(new Vector3(50f, 0f, 1f));
        Host.Run(0.2f);
        Assert.True(m.xIcon != null);
        Assert.Equal(G.EXPEL, m.message.field.text);
        // Letting go there kills the dog at once, removes it from m.dogs, sets hasExpelled and
        // logs a cry; the object is destroyed within 2.5 s.
        Release();
        Assert.True(dog.dead && m.hasExpelled);
        Assert.DoesNotContain(dog, m.dogs);
        Assert.Contains(AudioSource.log, s => s.Contains(": cry"));
        Host.Run(2.5f);
        Assert.True(dog == null);
    }

    [Fact]
    public void ADogCarriedNearAnotherSnapsToItAndMatesWhenLetGo()
    {
        Main m = Game();
        Dog[] pair = Herd(new Vector3(40f, 0f, 50f), new Vector3(60f, 0f, 40f));
        MouseOn(pair[0]);
        Host.Step();
        Press();
        // Carrying one dog over another picks that dog as the mating target. The spotlight shows
        // the heart texture, the message reads MATE, the second similarity field shows the
        // target's score, and the carried dog's tail is turned.
        MouseOn(pair[1]);
        Host.Run(0.2f);
        Assert.Same(pair[1], pair[0].dragAndDrop.matingTarget);
        Assert.Equal("heart", m.spotlight.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(G.MATE, m.message.field.text);
        Assert.Equal(m.computeSimilarity(m.modelDog, pair[1]) + "%", m.similarityField2.text);
        Assert.NotEqual(0f, pair[0].tail.transform.localRotation.y);

        // Released onto its target, the carried dog is on top, and a puppy from the two follows
        // within 3 more seconds.
        Release();
        Host.Run(1f);
        Assert.Equal("mateTop", pair[0].behavior.state);
        Assert.Equal("mateBottom", pair[1].behavior.state);
        Assert.True(m.hasMated);
        Host.Run(3f);
        Assert.Contains(m.dogs, d => d.ancestors[0] == pair[0].id && d.ancestors[1] == pair[1].id);
    }

    [Fact]
    public void AClickOnTheGateClosesAndOpensItToImmigrants()
    {
        Main m = Game();
        Herd();
        GateBehavior gate = GameObject.Find("gate").GetComponent<GateBehavior>();
        gate.open = true;
        // The camera is set so that the gate's position can be put under the cursor.
        m.cameraObject.transform.position = new Vector3(-6f, 15f, 90f);
        MouseAt(gate.transform.position);
        // The click comes while an immigrant walks in through the gate.
        Assert.True(RunUntil(() => m.dogs.Any(d => Mathf.Abs(d.transform.position.z - gate.transform.position.z) < 1f), 8f));
        // The first click closes the gate and sets hasGated, and no dog joins for 4 s. The second
        // click opens it, and a new immigrating dog joins within 3 s.
        Click();
        Assert.False(gate.open);
        Assert.True(m.hasGated);
        int count = m.dogs.Count;
        Host.Run(4f);
        Assert.Equal(count, m.dogs.Count);
        Click();
        Assert.True(gate.open);
        Assert.True(RunUntil(() => m.dogs.Count > count && m.dogs.Last().behavior.immigrating, 3f));
    }

    [Fact]
    public void DraggingTheGroundOrCarryingADogToTheEdgePansTheCamera()
    {
        Main m = Game();
        Dog dog = Herd(new Vector3(40f, 0f, 50f))[0];
        // 1230 px to the right moves the camera 41 along z, past its limit of LEFT - CAMERA_MARGIN.
        Host.SetMouse(40f, 450f);
        Press();
        Host.SetMouse(1270f, 450f);
        Host.Step();
        Release();
        Assert.True(m.hasDragged);
        Assert.Equal(90f, m.cameraObject.transform.position.z);

        MouseOn(dog);
        Host.Step();
        Press();
        // Carrying a dog to x 1270 for half a second pulls the camera back below z 85.
        Host.SetMouse(1270f, 300f);
        Host.Run(0.5f);
        Assert.True(m.cameraObject.transform.position.z < 85f);
    }

    [Fact]
    public void EveryThreeSecondsTheHerdIsScoredAndPopStatRollsToIt()
    {
        Main m = Game();
        Dog[] herd = Herd(new Vector3(20f, 0f, 20f), new Vector3(80f, 0f, 80f));
        // After 3 s there is one sample, and popDogness and sma both equal the two placed dogs'
        // mean similarity, rounded.
        Host.Run(3f);
        int score = Mathf.RoundToInt(herd.Average(d => (float)m.computeSimilarity(m.modelDog, d)));
        Assert.Equal(score, m.popDogness);
        Assert.Equal(score, m.sma);
        Assert.Single(m.data);
        // Ten seconds later the counter's text has reached that score, and there are 7 samples.
        Host.Run(10f);
        Assert.Equal(score + "%", m.popStat.GetComponent<Text>().text);
        Assert.Equal(7, m.data.Count);
    }

    [Fact]
    public void AtTheEndTheGraphIsDrawnAndTheHerdCleared()
    {
        Main m = Game();
        GameObject.Find("gate").GetComponent<GateBehavior>().open = false;
        // With the gate closed, 180 s reaches the end screen. The graph has one point per sample,
        // 98 to 100 of them, and the end music is logged.
        Host.Run(180f);
        Assert.Equal("end", m.gameState);
        Assert.True(m.endScreen.activeSelf);
        Assert.Equal(m.data.Count, m.endScreen.GetComponent<DrawGraph>().line.points2.Count);
        Assert.InRange(m.data.Count, 98, 100);
        Assert.Contains("musicObject: endMusic", AudioSource.log);
        // Two seconds after the end the ambiance has stopped and every dog is destroyed.
        Host.Run(2f);
        Assert.False(m.ambianceSource.isPlaying);
        Assert.All(m.dogs, d => Assert.True(d == null));
    }

    [Fact]
    public void TheIKeyHidesAndShowsTheInterface()
    {
        Main m = Game();
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        Host.SetKey(KeyCode.I, true);
        Host.Step();
        Assert.False(canvas.enabled);
        // The key is released for one frame, so the next SetKey is a fresh press that shows the
        // canvas again.
        Host.SetKey(KeyCode.I, false);
        Host.Step();
        Host.SetKey(KeyCode.I, true);
        Host.Step();
        Assert.True(canvas.enabled);
    }

    [Fact]
    public void HelpPausesTheGameUntilAClickAndGoesOnceEveryActionIsDone()
    {
        Main m = Game();
        Herd();
        // The console's help command opens the help screen. Game time stays put while it is open
        // and runs again after a click closes it.
        Program.Command("help", TextWriter.Null);
        Assert.True(m.helpScreen.activeSelf);
        float time = m.time;
        Host.Run(1f);
        Assert.Equal(time, m.time);
        Click();
        Assert.False(m.helpScreen.activeSelf);
        Host.Run(1f);
        Assert.True(m.time > time);

        // Once all four actions are done, the help button is hidden on the next frame.
        m.hasDragged = m.hasMated = m.hasExpelled = m.hasGated = true;
        Host.Step();
        Assert.False(m.helpButton.activeSelf);
    }
}
