// A small replacement for Vectrosity, which cannot be had here: a VectorLine keeps the points it is
// given and, when drawn, the segments that join them. Only what the game's DrawGraph calls.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete }

    public class VectorLine
    {
        public string name;
        public List<Vector2> points2;
        public float lineWidth;
        public LineType lineType;
        // What Draw put on screen: one segment per pair of joined points.
        public List<(Vector2 from, Vector2 to)> segments = new List<(Vector2, Vector2)>();

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType)
        {
            this.name = name;
            points2 = points;
            lineWidth = width;
            this.lineType = lineType;
        }

        // A continuous line joins each point to the next; a discrete one joins them in pairs.
        public void Draw()
        {
            segments.Clear();
            int step = lineType == LineType.Continuous ? 1 : 2;
            for (int i = 0; i + 1 < points2.Count; i += step) segments.Add((points2[i], points2[i + 1]));
        }
    }
}
