// A plain stand-in for Unity's camera, rendering, sound and UI: nothing is drawn or heard, but the
// camera's projection is real, renderers and UI keep their state, and AudioSource logs what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A perspective camera with a vertical field of view, over the whole screen.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.Live())
                    if (g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float tanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        float aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 local = new Vector3((2f * p.x / Screen.width - 1f) * tanHalf * aspect, (2f * p.y / Screen.height - 1f) * tanHalf, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        // Pixels from the bottom left; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (l.z * tanHalf * aspect) + 1f) * Screen.width / 2f,
                (l.y / (l.z * tanHalf) + 1f) * Screen.height / 2f, l.z);
        }
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        int materialOwner;

        // Like Unity, the first use gives this renderer a material of its own.
        public Material material
        {
            get
            {
                if (materialOwner != instanceId)
                {
                    sharedMaterial = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
                    materialOwner = instanceId;
                }
                return sharedMaterial;
            }
        }
    }

    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];

        public Bounds bounds { get; private set; }

        // Setting the vertices recalculates the bounds.
        public Vector3[] vertices
        {
            get => points;
            set
            {
                points = value;
                Vector3 min = value[0], max = value[0];
                foreach (Vector3 v in value)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                bounds = new Bounds((min + max) / 2f, max - min);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        int meshOwner;

        // Like Unity, the first use gives this filter a mesh of its own.
        public Mesh mesh
        {
            get
            {
                if (meshOwner != instanceId)
                {
                    sharedMesh = new Mesh { name = sharedMesh.name, vertices = (Vector3[])sharedMesh.vertices.Clone() };
                    meshOwner = instanceId;
                }
                return sharedMesh;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        // What every source played, as "object: clip", for a run to show.
        public static readonly List<string> log = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            log.Add(name + ": " + clip?.name);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            log.Add(name + ": " + oneShot?.name);
        }

        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}
