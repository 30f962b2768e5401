// The start: builds the scenes, loads the loader, then reads one command a line from standard input
// and steps frames of 1/30 s. It ends at the end of its input or when the game quits.
//
//   wait S              run frames for S seconds
//   mouse X Y           move the cursor to screen pixel X Y (0 0 is bottom left)
//   down / up           press / release the left mouse button (one frame runs)
//   press K / release K a key by its KeyCode name, Escape or I (one frame runs)
//   help                the help button's click
//   show                print what a player would see
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static int Main()
    {
        Scenes.Start();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null) Command(line, Console.Out);
        return 0;
    }

    public static void Command(string line, TextWriter output)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait": Host.Run(Number(w[1])); break;
            case "mouse": Host.SetMouse(Number(w[1]), Number(w[2])); break;
            case "down": Host.SetButton(true); Host.Step(); break;
            case "up": Host.SetButton(false); Host.Step(); break;
            case "press": Host.SetKey(Enum.Parse<KeyCode>(w[1]), true); Host.Step(); break;
            case "release": Host.SetKey(Enum.Parse<KeyCode>(w[1]), false); Host.Step(); break;
            case "help":
                // The button answers only while it is shown.
                global::Main main = GameObject.Find("main")?.GetComponent<global::Main>();
                if (main != null && main.helpButton.activeInHierarchy) main.HelpScreenOn();
                break;
            case "show": Show(output); break;
            default: output.WriteLine("unknown command: " + line); break;
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Show(TextWriter o)
    {
        GameObject mainObject = GameObject.Find("main");
        global::Main main = mainObject ? mainObject.GetComponent<global::Main>() : null;
        if (main == null || main.gameState == null)
        {
            o.WriteLine("loading");
        }
        else
        {
            o.WriteLine($"state {main.gameState}, clock {main.time:0.0} of {main.TIME:0} s, time scale {Time.timeScale}");
            o.WriteLine("subtitles: " + main.message.field.text);
            if (main.FFD.activeSelf) o.WriteLine($"skip meter: {main.FFD.GetComponent<Image>().fillAmount:0.00}");
            if (main.mouseClick.activeSelf) o.WriteLine("click hint shown");
            Label(o, "similarity", main.similarityField);
            Label(o, "inbreeding", main.inbreedingField);
            Label(o, "similarity2", main.similarityField2);
            Label(o, "inbreeding2", main.inbreedingField2);
            if (main.popStat.activeSelf) o.WriteLine("popStat: " + main.popStat.GetComponent<Text>().text);
            if (main.SLEffect != null)
            {
                Renderer r = main.spotlight.GetComponent<Renderer>();
                o.WriteLine($"spotlight: {(r.enabled ? "open" : "closed")}, {(r.material.mainTexture == main.SLEffect.heart ? "love" : "no love")}, {(main.SLEffect.dragging ? "drag" : "no drag")}");
            }
            GameObject gate = GameObject.Find("gate");
            o.WriteLine($"gate: {(gate.GetComponent<GateBehavior>().open ? "open" : "closed")}{OnScreen(gate.transform.position)}");
            o.WriteLine($"help button: {(main.helpButton.activeSelf ? "shown" : "hidden")}, help screen: {(main.helpScreen.activeSelf ? "on" : "off")}, canvas: {(GameObject.Find("Canvas").GetComponent<Canvas>().enabled ? "on" : "off")}");
            o.WriteLine($"camera at {main.cameraObject.transform.position}");
            DrawGraph graph = main.endScreen.GetComponent<DrawGraph>();
            if (main.endScreen.activeSelf && graph.line != null) o.WriteLine($"graph: {graph.line.points2.Count} points, {graph.line.segments.Count} segments");
        }
        o.WriteLine("sounds: " + string.Join(", ", AudioSource.log));
        AudioSource.log.Clear();
        if (main == null || main.dogs == null) return;
        o.WriteLine($"dogs: {main.dogs.Count}");
        foreach (Dog d in main.dogs.Where(d => d != null))
            o.WriteLine($"  dog {d.id} {d.behavior.state}{(d.mature ? "" : " puppy")}{(d.dead ? " dead" : "")}" +
                $" genes {d.sizeGene} {d.buildGene} {d.heightGene} {d.colorGene} {d.earGene} inbreeding {d.inbreeding:0}" +
                $" similarity {main.computeSimilarity(main.modelDog, d)}% at {d.transform.position}" +
                OnScreen(d.transform.position));
    }

    static void Label(TextWriter o, string name, Text field)
    {
        if (field.enabled && field.text != "") o.WriteLine($"{name}: {field.text}");
    }

    // Where a click meets the point, if it is in front of the main camera.
    static string OnScreen(Vector3 world)
    {
        Camera cam = Camera.main;
        if (cam == null) return "";
        Vector3 p = cam.WorldToScreenPoint(world);
        return p.z > 0f ? $", screen {p.x:0} {p.y:0}" : "";
    }
}
