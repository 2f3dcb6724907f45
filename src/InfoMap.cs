using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One wave's settings as SKLoadMap.LoadFullMap parses them. A struct, so each wave added to the
/// list keeps its own copy.
/// </summary>
public struct InfoMap
{
    public int Width, TypeSort, Count, idThienThach;
    public bool Loop, IsBonus, rotation;
    public float Time, Speed, Distance;
    public string TextWave;
    public string[] namePath;
    public Vector3[] posSafe, posUnSafe;
    public Vector2 posStart;
    public List<int> Bonus;
    public List<List<InfoEnemy>> Grid;
}
