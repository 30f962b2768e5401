using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes as a player would: frames, cursor, button and keys through the
// stand-in. Each test ends by checking that no script threw.
public abstract class Play : IDisposable
{
    protected static Main main => GameObject.Find("main").GetComponent<Main>();

    public void Dispose() => Assert.Empty(Host.errors);

    // The title screen: the loader has loaded "game" and its scripts have started.
    protected static Main Title()
    {
        Scenes.Start();
        UnityEngine.Random.InitState(7);
        Host.SetMouse(640f, 700f);
        Host.Run(2 * Host.FRAME);
        return main;
    }

    // A click into the intro, then Escape held until the game starts.
    protected static Main Game()
    {
        Main m = Title();
        Click();
        Host.SetKey(KeyCode.Escape, true);
        RunUntil(() => m.gameState == "game", 2f);
        Host.SetKey(KeyCode.Escape, false);
        Host.Step();
        return m;
    }

    // Keeps one mature, idle dog at each spot, takes the others away and closes the gate.
    protected static Dog[] Herd(params Vector3[] spots)
    {
        Main m = main;
        GameObject.Find("gate").GetComponent<GateBehavior>().open = false;
        Dog[] kept = m.dogs.Take(spots.Length).ToArray();
        foreach (Dog d in m.dogs.Skip(spots.Length)) UnityEngine.Object.Destroy(d.gameObject);
        m.dogs.RemoveRange(spots.Length, m.dogs.Count - spots.Length);
        for (int i = 0; i < spots.Length; i++)
        {
            kept[i].transform.position = spots[i];
            kept[i].behavior.freeze();
            kept[i].behavior.stateCounter = 100f;
        }
        Host.Step();
        return kept;
    }

    // The first dog sets off after the second, which stays idle.
    protected static void Chase(Dog chaser, Dog target)
    {
        chaser.behavior.state = "chase";
        chaser.behavior.stateCounter = 30f;
        chaser.behavior.chaseTarget = target.behavior.rb;
    }

    // The size class of a dog's sounds, as the title's barks pick it.
    protected static string SizeClass(Dog dog) => dog.sizeGene < 33 ? "Small" : dog.sizeGene < 77 ? "Med" : "Big";

    protected static void Press() { Host.SetButton(true); Host.Step(); }
    protected static void Release() { Host.SetButton(false); Host.Step(); }
    protected static void Click() { Press(); Release(); }

    protected static void MouseAt(Vector3 world)
    {
        Vector3 p = main.cameraComponent.WorldToScreenPoint(world);
        Host.SetMouse(p.x, p.y);
    }

    // The cursor where the example's `show` prints the dog on screen.
    protected static void MouseOn(Dog dog)
    {
        var shown = new StringWriter();
        Program.Command("show", shown);
        string line = shown.ToString().Split('\n').First(l => l.StartsWith($"  dog {dog.id} "));
        string[] w = line.Substring(line.LastIndexOf("screen ")).Split(' ');
        Host.SetMouse(float.Parse(w[1]), float.Parse(w[2]));
    }

    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += Host.FRAME) Host.Step();
        return done();
    }
}
