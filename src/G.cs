using UnityEngine;

/// <summary>
/// Game-wide sounds, lines and helpers. Init loads the clips once the game scene starts.
/// </summary>
public static class G {
	public static float FX_VOLUME = 0.5f;

	public static AudioClip wagner;
	public static AudioClip timpani;
	public static AudioClip endMusic;

	// Two barks for each size class: Main plays clips 0 and 1 on the title.
	public static AudioClip[] barkSmall;
	public static AudioClip[] barkMed;
	public static AudioClip[] barkBig;

	public static string[] SPEECH_TITLE = {
		"Greetings, breeder.",
		"Behold me: the ideal dog."
	};

	public static string[] SPEECH = {
		"Your herd looks nothing like me.",
		"You have 180 seconds to breed it toward me.",
		"Drag a dog onto another to mate them.",
		"Drop a dog outside the pen to expel it.",
		"Click the gate to let immigrants in, or to keep them out."
	};

	public static string[] SPEECH2 = {
		"The number above tells how much your herd looks like me.",
		"Beware: puppies of relatives are inbred.",
		"Go!"
	};

	public static string MATE = "Let go to mate";
	public static string EXPEL = "Let go to expel";

	public static void Init()
	{
		wagner = Resources.Load<AudioClip> ("wagner");
		timpani = Resources.Load<AudioClip> ("timpani");
		endMusic = Resources.Load<AudioClip> ("endMusic");
		barkSmall = new AudioClip[] { Resources.Load<AudioClip> ("barkSmall0"), Resources.Load<AudioClip> ("barkSmall1") };
		barkMed = new AudioClip[] { Resources.Load<AudioClip> ("barkMed0"), Resources.Load<AudioClip> ("barkMed1") };
		barkBig = new AudioClip[] { Resources.Load<AudioClip> ("barkBig0"), Resources.Load<AudioClip> ("barkBig1") };
	}

	/// <summary>
	/// Plays the "pickup", "cry" or "sex" clip of the dog's size class, sized as the title barks
	/// are, on the dog's own AudioSource.
	/// </summary>
	public static void playDogSound(string type, Dog dog, float volume)
	{
		string size = "Big";
		if (dog.sizeGene < 33) {
			size = "Small";
		} else if (dog.sizeGene < 77) {
			size = "Med";
		}
		dog.GetComponent<AudioSource> ().PlayOneShot (Resources.Load<AudioClip> (type + size), volume);
	}

	public static float map(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
	{
		return Main.map (OldValue, OldMin, OldMax, NewMin, NewMax);
	}
}
