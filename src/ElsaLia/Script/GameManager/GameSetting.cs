global using ElsaLia.Script.GameManager;

namespace ElsaLia.Script.GameManager
{
    using UnityEngine;

    public static class GameSetting
    {
        // The pause panel's sound toggle writes this key.
        public static bool IsSound { get { return PlayerPrefs.GetInt(GameTag.Sound) == 1; } }
    }
}
