using UnityEngine;

/// <summary>
/// Scrolls the background down at Speed (30 while a round loads, 1 in play), wrapping every Height.
/// </summary>
public class BackgroundScroll : MonoBehaviour
{
    public static BackgroundScroll Instance;
    public float Speed = 1;
    public float Height = 12.8f;
    public float UnitsPerSpeed = 0.5f;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        var pos = transform.localPosition;
        pos.y -= Speed * UnitsPerSpeed * Time.deltaTime;
        if (pos.y <= -Height) pos.y += Height;
        transform.localPosition = pos;
    }
}
