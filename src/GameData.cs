/*
 * Saved values are read from and written to PlayerPrefs on every get and set, with no cache, while
 * Coin, TimePlay and the other plain static fields last only for the running session. The ship
 * list is built on first access and takes the ownership of ships 1 and up from saved flags.
 * SaveSpaceShipInfor writes those flags back, and both the restore handler and the server backup
 * go through that same list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The round's state and the saved player data. Saved values use the PlayerPrefs keys the scene
/// scripts use (GameTag).
/// </summary>
public static class GameData
{
    /// <summary>
    /// Each ship's ownership is saved under this prefix plus its index, so "ShipInfo1" holds Manic
    /// Rider.
    /// </summary>
    private const string ShipKey = "ShipInfo";
    public static Action OnScoreChanged;
    private static int _score;
    private static List<ShipInfo> _infors;

    // This round's coins, mode (0 arcade, 1 endless) and rockets.
    public static int Coin, PlayMode, Rocket, BulletType;
    /// <summary>
    /// EndLessMode reads TimePlay for egg speed: with EggSpeed 1.5, TimePlay 100 gives 1.5 + 100 ×
    /// 0.01 = 2.5.
    /// </summary>
    public static float TimePlay, DefaultTime = 1;
    public static List<BulletInfor> BulletInfors = new List<BulletInfor> { new BulletInfor(), new BulletInfor(), new BulletInfor() };

    public static int Score
    {
        get { return _score; }
        set
        {
            // Listeners run on every assignment, even when the value is unchanged, so
            // GamePage.ResetScore always notifies them.
            _score = value;
            if (OnScoreChanged != null) OnScoreChanged();
        }
    }

    // The boosts bought in the shops: their stock under the shop's keys, spent by the next round.
    public static int Boost1 { get { return PlayerPrefs.GetInt(GameTag.shopBullet1); } set { PlayerPrefs.SetInt(GameTag.shopBullet1, value); } }
    public static int Boost2 { get { return PlayerPrefs.GetInt(GameTag.shopBullet2); } set { PlayerPrefs.SetInt(GameTag.shopBullet2, value); } }
    public static int Boost3 { get { return PlayerPrefs.GetInt(GameTag.shopBullet3); } set { PlayerPrefs.SetInt(GameTag.shopBullet3, value); } }

    public static int TotalCoin
    {
        get { return PlayerPrefs.GetInt(GameTag.coin); }
        set { PlayerPrefs.SetInt(GameTag.coin, value); }
    }

    public static int CurrentMap
    {
        // Falls back to 1 when the key is missing, so a first run shows "LEVEL 1".
        get { return PlayerPrefs.GetInt(GameTag.map, 1); }
        set { PlayerPrefs.SetInt(GameTag.map, value); }
    }

    public static int SelectedShip
    {
        get { return PlayerPrefs.GetInt(GameTag.idShip); }
        set { PlayerPrefs.SetInt(GameTag.idShip, value); }
    }

    // The endless mode's best score.
    public static int EHighScore
    {
        get { return PlayerPrefs.GetInt(GameTag.highScore); }
        set { PlayerPrefs.SetInt(GameTag.highScore, value); }
    }

    // Ship 0 is owned from the start; UnityIapKey.Ship[i] sells ship i + 1.
    public static List<ShipInfo> Infors
    {
        get
        {
            if (_infors == null)
            {
                _infors = new List<ShipInfo>
                {
                    new ShipInfo { Name = "Falcon", CoinPrice = 0, IsBougth = true, DolarPrice = "Owned" },
                    new ShipInfo { Name = "Manic Rider", CoinPrice = 5000, DolarPrice = "$0.99" },
                    new ShipInfo { Name = "Gold Digger", CoinPrice = 10000, DolarPrice = "$1.99" }
                };
                // Starts at 1, so ship 0 stays owned whatever is saved.
                for (var i = 1; i < _infors.Count; i++) _infors[i].IsBougth = PlayerPrefs.GetInt(ShipKey + i) == 1;
            }
            return _infors;
        }
    }

    public static void SaveSpaceShipInfor()
    {
        for (var i = 1; i < Infors.Count; i++) PlayerPrefs.SetInt(ShipKey + i, Infors[i].IsBougth ? 1 : 0);
    }

    public static string GetLevelName()
    {
        return "LEVEL " + CurrentMap;
    }

    public static void OnButtonRestoreClick()
    {
        // The handler is replaced on each click and set before the request. UnityIapKey.Ship[i]
        // maps to Infors[i + 1], so Ship[0] unlocks Manic Rider.
        UnityIap.Instance.OnRestoreComplete = keys =>
        {
            for (var i = 0; i < UnityIapKey.Ship.Count; i++)
                if (keys.Contains(UnityIapKey.Ship[i].Key)) Infors[i + 1].IsBougth = true;
            SaveSpaceShipInfor();
        };
        UnityIap.Instance.RestorePurchases();
    }

    public static void BackupDataToServer()
    {
        BackupServer.Backup(GameTag.coin, TotalCoin.ToString());
        // Starts at 0, unlike the save loop, so ship 0 is sent as "1".
        for (var i = 0; i < Infors.Count; i++) BackupServer.Backup(ShipKey + i, Infors[i].IsBougth ? "1" : "0");
    }
}
