using UnityEngine;

public class ArcadeMapPage : PageBase
{
    /// <summary>
    /// Unlocks the level after level in "max_map" (the key SelectLevelManager reads); never lowers it.
    /// </summary>
    public void OpenLevel(int level)
    {
        if (PlayerPrefs.GetInt(GameTag.max_map) <= level) PlayerPrefs.SetInt(GameTag.max_map, level + 1);
    }
}
