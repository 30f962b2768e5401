using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// The end screen's graph: the herd's similarity over the game, 0..100, as one line across the
/// graph from its position. Draw may come before Start.
/// </summary>
public class DrawGraph : MonoBehaviour {
	public float WIDTH = 600f;
	public float HEIGHT = 300f;
	public VectorLine line;

	public void Draw(List<int> data)
	{
		Vector2 origin = transform.position;
		List<Vector2> points = new List<Vector2> ();
		for (int i = 0; i < data.Count; i++) {
			points.Add (origin + new Vector2 (G.map (i, 0, data.Count, 0, WIDTH), G.map (data [i], 0, 100, 0, HEIGHT)));
		}
		line = new VectorLine ("graph", points, 2f, LineType.Continuous);
		line.Draw ();
	}
}
