/*
 * Checks the game's rules one at a time: similarity scoring, gene draws, the rolling score,
 * weighted picks, steering, pen placement, mating and breeding. Some tests build bare objects on a
 * reset host with a fixed random seed, so every draw repeats from run to run. Others go through
 * Game and Herd to reach a running game with chosen dogs at chosen spots. Each test then makes
 * calls or runs frames and asserts the outcome, and the base class's Dispose also fails any test
 * in which a script threw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, and their branches.
public class RuleTests : Play
{
    /// <summary>
    /// Resets the host and seeds the random generator before creating a lone "main" object, so the
    /// test gets a Main without the loader and with repeatable draws.
    /// </summary>
    static Main Bare()
    {
        Host.Reset();
        UnityEngine.Random.InitState(3);
        return new GameObject("main", typeof(Main)).GetComponent<Main>();
    }

    /// <summary>
    /// The ear gene and inbreeding keep whatever values the new component starts with.
    /// </summary>
    static Dog Genes(int size, int color, int build, int height)
    {
        Dog d = new GameObject("dog", typeof(Dog)).GetComponent<Dog>();
        d.sizeGene = size;
        d.colorGene = color;
        d.buildGene = build;
        d.heightGene = height;
        return d;
    }

    /// <summary>
    /// Compares within 0.001 instead of exactly, because normalizing and scaling leave float
    /// rounding.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, $"{expected} != {actual}");

    [Fact]
    public void SimilarityCostsGeneDifferencesOverToleranceAndInbreedingPastItsThreshold()
    {
        Main m = Bare();
        Dog model = Genes(50, 50, 50, 50);
        Dog dog = Genes(60, 70, 50, 40);
        dog.earGene = 99;
        // The dog differs from the model by 10, 20, 0 and 10, and the test expects a score of 80
        // even with the ear gene at 99.
        Assert.Equal(80, m.computeSimilarity(model, dog));
        dog.inbreeding = dog.INBREEDING_THRESHOLD;
        Assert.Equal(80, m.computeSimilarity(model, dog));
        // Inbreeding exactly at the threshold costs nothing, while 15 past it takes 15 off, giving
        // 65.
        dog.inbreeding = dog.INBREEDING_THRESHOLD + 15f;
        Assert.Equal(65, m.computeSimilarity(model, dog));
        dog.sizeGene = 100;
        dog.colorGene = 0;
        dog.heightGene = 100;
        dog.buildGene = 100;
        // Genes far from the model must bring the score down to 0, never below it.
        Assert.Equal(0, m.computeSimilarity(model, dog));
    }

    [Fact]
    public void ImmigrantGenesLeanTowardTheHerdAverage()
    {
        Main m = Bare();
        // 300 draws for each case: an average of 30 keeps draws within 20 to 100, and 70 keeps
        // them within 0 to 80. NaN, meaning no average, must spread below 20 and above 80 but stay
        // at most 99.
        int[] low = Enumerable.Range(0, 300).Select(_ => m.randomizeGene(30f)).ToArray();
        int[] high = Enumerable.Range(0, 300).Select(_ => m.randomizeGene(70f)).ToArray();
        int[] none = Enumerable.Range(0, 300).Select(_ => m.randomizeGene(float.NaN)).ToArray();
        Assert.True(low.Min() >= 20 && low.Max() <= 100);
        Assert.True(high.Min() >= 0 && high.Max() <= 80);
        Assert.True(none.Min() < 20 && none.Max() > 80 && none.Max() <= 99);
    }

    [Fact]
    public void TheScoreIsTheAverageOfTheLastTenReadings()
    {
        // The first entry is dropped, the rest move down and a zero fills the end.
        Assert.Equal(new float[] { 2, 3, 0 }, Main.shiftArray(new float[] { 1, 2, 3 }));
        Main m = Game();
        Dog dog = Herd(new Vector3(50f, 0f, 50f))[0];
        m.samples = new float[] { 100, 10, 10, 10, 10, 10, 10, 10, 10, 10 };
        // The counter is set so that the single step below takes one reading. That reading pushes
        // out the 100, leaving nine 10s, which sum to 90, plus the dog's similarity, all over ten.
        m.smaConter = 0.01f;
        Host.Step();
        Assert.Equal((90f + m.computeSimilarity(m.modelDog, dog)) / 10f, m.sma, 3);
    }

    [Fact]
    public void WeightedPicksFollowTheRunningTotalAndMissPastIt()
    {
        // Seeding makes the 500 picks repeatable; with weights 80/10/10, index 0 must win roughly
        // 80% of the time.
        UnityEngine.Random.InitState(5);
        int[] picks = Enumerable.Range(0, 500).Select(_ => dogBehavior.RandomWeighted(new[] { 80, 10, 10 })).ToArray();
        Assert.Equal(new[] { 0, 1, 2 }, picks.Distinct().OrderBy(p => p));
        Assert.InRange(picks.Count(p => p == 0), 350, 450);
        Assert.Equal(-1, dogBehavior.RandomWeighted(new int[0]));
        // A single weight of 10 must sometimes return -1, so picks can land past the running
        // total.
        int[] short10 = Enumerable.Range(0, 100).Select(_ => dogBehavior.RandomWeighted(new[] { 10 })).ToArray();
        Assert.Contains(-1, short10);
        Assert.Contains(0, short10);
    }

    [Fact]
    public void EvadeFleesThePredictionCappedAtMaxPredictionAndShortenedForAFastTarget()
    {
        Host.Reset();
        GameObject me = new GameObject("me", typeof(Rigidbody), typeof(SteeringBasics), typeof(Flee), typeof(Evade));
        Rigidbody target = new GameObject("target", typeof(Rigidbody)).GetComponent<Rigidbody>();
        Host.Step();
        float acceleration = me.GetComponent<SteeringBasics>().maxAcceleration;
        target.position = new Vector3(10f, 0f, 0f);
        // Slow: one second ahead, at (10, 0, 5).
        target.velocity = new Vector3(0f, 0f, 5f);
        // Fleeing from the predicted point (10, 0, 5) toward the origin, scaled to full
        // acceleration.
        Near(new Vector3(-10f, 0f, -5f).normalized * acceleration, me.GetComponent<Evade>().getSteering(target));
        // Fast: 10 / 20 x 0.9 = 0.45 s ahead, at (10, 0, 9).
        target.velocity = new Vector3(0f, 0f, 20f);
        Near(new Vector3(-10f, 0f, -9f).normalized * acceleration, me.GetComponent<Evade>().getSteering(target));
    }

    static Rigidbody Body(Vector3 at)
    {
        GameObject g = new GameObject("body", typeof(MeshFilter), typeof(Rigidbody), typeof(CollisionAvoidance));
        // Gives each body a mesh two units wide along x.
        g.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f) } };
        g.transform.position = at;
        return g.GetComponent<Rigidbody>();
    }

    [Fact]
    public void CollisionAvoidanceSteersFromTheEarliestCollisionOnly()
    {
        Host.Reset();
        // The test body is at the origin. One body is 20 ahead on x, one is 10 ahead and 1 off in
        // z, and the last is 30 off in z.
        Rigidbody me = Body(Vector3.zero), late = Body(new Vector3(20f, 0f, 0f)), early = Body(new Vector3(10f, 0f, 1f)), passing = Body(new Vector3(5f, 0f, 30f));
        Host.Step();
        CollisionAvoidance avoidance = me.GetComponent<CollisionAvoidance>();
        // Head on in 4 s; within 1 of us in 2 s, so away from where it will be then.
        late.velocity = new Vector3(-5f, 0f, 0f);
        early.velocity = new Vector3(-5f, 0f, 0f);
        // The null entry must be skipped. The 2 s collision wins over the 4 s one, so the steering
        // is away from where the early body will be, (0, 0, 1).
        Near(new Vector3(0f, 0f, -15f), avoidance.getSteering(new List<Rigidbody> { late, null, early }));
        Near(new Vector3(-15f, 0f, 0f), avoidance.getSteering(new List<Rigidbody> { late }));
        passing.velocity = new Vector3(0f, 0f, 5f);
        // A body moving straight along z never comes close, so no steering.
        Assert.Equal(Vector3.zero, avoidance.getSteering(new List<Rigidbody> { passing }));
    }

    [Fact]
    public void NewDogsArePlacedInsideThePenMargins()
    {
        Main m = Game();
        // Herd with no spots removes every dog, so only the newly created ones remain.
        Herd();
        for (int i = 0; i < 30; i++)
        {
            Vector3 p = m.createDog(50, 50, 50, 50, 50, 0f).transform.position;
            // Each of the 30 placements must stay at least 10 from the pen's edges at 0 and 100.
            Assert.True(p.x >= 10f && p.x <= 90f && p.z >= 10f && p.z <= 90f, p.ToString());
        }
    }

    [Fact]
    public void WallAvoidancePushesBackWhenTheLookAheadLeavesThePen()
    {
        Game();
        Dog dog = Herd(new Vector3(5f, 0f, 50f))[0];
        dog.behavior.rb.velocity = new Vector3(-5f, 0f, 0f);
        // At x = 5, moving toward the wall sends the look-ahead out of the pen, so the push is
        // along +x at full acceleration. Moving inward yields nothing.
        Near(new Vector3(dog.GetComponent<SteeringBasics>().maxAcceleration, 0f, 0f), dog.GetComponent<WallAvoidance>().getSteering());
        dog.behavior.rb.velocity = new Vector3(5f, 0f, 0f);
        Assert.Equal(Vector3.zero, dog.GetComponent<WallAvoidance>().getSteering());
    }

    [Fact]
    public void SiblingsRefuseToMate()
    {
        Main m = Game();
        Dog[] pair = Herd(new Vector3(30f, 0f, 50f), new Vector3(65f, 0f, 50f));
        // Copying the ancestor list makes the two dogs siblings.
        pair[1].ancestors = (int[])pair[0].ancestors.Clone();
        Chase(pair[0], pair[1]);
        Assert.True(RunUntil(() => pair[0].behavior.chaseTarget == null, 20f));
        Assert.Equal("move", pair[0].behavior.state);
        Assert.Equal("idle", pair[1].behavior.state);
        Host.Run(4f);
        // After the refusal and four more seconds, no puppy has been added.
        Assert.Equal(2, m.dogs.Count);
    }

    [Fact]
    public void APuppyDrawsGenesBetweenItsParentsAndInbreedingFromSharedAncestors()
    {
        Main m = Game();
        Dog[] pair = Herd(new Vector3(30f, 0f, 50f), new Vector3(65f, 0f, 50f));
        Dog a = pair[0], b = pair[1];
        // Arguments are size, build, height, color, ear and inbreeding. Equal parent genes pass
        // through unchanged, and the others fall between the parents' values.
        a.Generate(10, 20, 30, 40, 50, 10f);
        b.Generate(30, 20, 90, 40, 10, 30f);
        a.breed(b);
        a.breed(b);
        Dog[] puppies = m.dogs.Skip(2).ToArray();
        foreach (Dog p in puppies)
        {
            Assert.InRange(p.sizeGene, 10, 30);
            Assert.Equal(20, p.buildGene);
            Assert.InRange(p.heightGene, 30, 90);
            Assert.Equal(40, p.colorGene);
            Assert.InRange(p.earGene, 10, 50);
            // With no shared ancestors, the puppy's inbreeding is the parents' average: (10 + 30)
            // / 2 = 20.
            Assert.Equal(20f, p.inbreeding);
            Assert.Equal(new[] { a.id, b.id, a.ancestors[0], a.ancestors[1], b.ancestors[0], b.ancestors[1] }, p.ancestors);
        }
        // Siblings share both parents and all four grandparents.
        puppies[0].breed(puppies[1]);
        // Each of the six shared ancestor entries adds 10 to the parents' average of 20, giving
        // 80.
        Assert.Equal(20f + 6 * 10f, m.dogs.Last().inbreeding);
    }

    /// <summary>
    /// Drags the dog 5 above the other, lets one frame pass, marks the other as its mate and drops
    /// it, then runs a second so it can land.
    /// </summary>
    static void DropOnto(Dog dog, Dog onto)
    {
        dog.behavior.state = "move";
        dog.dragAndDrop.Drag();
        dog.dragAndDrop.targetPosition = onto.transform.position + Vector3.up * 5f;
        Host.Step();
        dog.dragAndDrop.matingTarget = onto;
        dog.dragAndDrop.Drop();
        Host.Run(1f);
    }

    [Fact]
    public void ADroppedDogLandsUnlessItFallsOnAMateThatIsFree()
    {
        Main m = Game();
        Dog[] pair = Herd(new Vector3(30f, 0f, 50f), new Vector3(60f, 0f, 50f));
        pair[1].behavior.state = "mateBottom";
        DropOnto(pair[0], pair[1]);
        Assert.Equal("idle", pair[0].behavior.state);
        // A target already in mateBottom is taken, so the dropped dog falls to the ground and goes
        // idle.
        Assert.Equal(0f, pair[0].transform.position.y);
        pair[1].behavior.state = "idle";
        DropOnto(pair[0], pair[1]);
        Assert.Equal("mateTop", pair[0].behavior.state);
        Assert.Equal("mateBottom", pair[1].behavior.state);
    }
}
