// Stand-in for Mr1's waypoint path system (named paths drawn in the editor): written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mr1
{
    [Serializable]
    public class PathData
    {
        public string name;
        public Vector3 startPoint;
        public List<Vector3> points = new List<Vector3>();
    }

    // Holds the paths the scene gives it; GetPathData finds one by name.
    public class WaypointManager : MonoBehaviour
    {
        public static WaypointManager instance;
        public List<PathData> paths = new List<PathData>();
        void Awake() { instance = this; }
        public PathData GetPathData(string name) { return paths.Find(p => p.name == name); }
    }
}
