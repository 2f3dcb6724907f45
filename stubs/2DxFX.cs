// Stand-in for 2DxFX (a sprite shader-effects asset): written from the game's calls.
using UnityEngine;

public class _2dxFX_CircleFade : MonoBehaviour
{
    public float _Offset;
}
