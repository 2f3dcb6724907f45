/*
 * Fires the player's bullets in timed volleys. StartFire runs the Fire coroutine, which waits
 * _wait between ticks and calls InitBullet only while the game state is Play. InitBullet picks the
 * volley size and player Id, plays that Id's sound, and hands off to one of three spawn patterns.
 * All patterns share the _temp fields as scratch state: each one sets those fields again before
 * every Init call. The static Instance is written in Awake, so the most recently awakened manager
 * is the one other code reaches.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKBulletManager : MonoBehaviour
{
    public static SKBulletManager Instance;

    public List<Sprite> SpriteBullets;
    public SKBullet BulletPrefab;
    private SKBullet _tempBullet;
    private Vector3 _tempAngle;
    private Vector3 _tempPosition;
    /// <summary>
    /// Starts at 0.9 on each axis. SpawnBullet2 and SpawnBullet3 never write it, so they use
    /// whatever scale was last set, including any left by SpawnBullet1.
    /// </summary>
    private Vector3 _tempScale = Vector3.one * 0.9f;
    private float _bonusDam;
    /// <summary>
    /// Base damage per index, used only by GetDamFollowLevelDam.
    /// </summary>
    public List<float> StartDame = new List<float> { 0.8f, 1f, 0.3f };

    public int NumBullet = 2;
    public int CurrNumBullet = 2;
    public float DamBullet = 1f;
    public float BulletSpeed = 8f;
    public float AttackRate = 0.1f;
    public float Angle = 5;
    public float PercentBonus = 0.2f;
    /// <summary>
    /// Delay between Fire ticks. It defaults to 0.2 seconds and SetBulletRate replaces it.
    /// </summary>
    private WaitForSeconds _wait = new WaitForSeconds(0.2f);
    private void Awake()
    {
        Instance = this;
    }

    public void StartFire()
    {
        // Each call starts another independent loop, so calling this twice without StopFire
        // doubles the volley rate.
        StartCoroutine (Fire());
    }
    public void StopFire()
    {
        // Stops every coroutine on this component, not only Fire.
        StopAllCoroutines();
    }

    /// <summary>
    /// Adds 0.1 per level above 1 and rounds to two decimals. For example, index 0 at level 3 gives
    /// 0.8 + 0.2 = 1.0. An index outside the list throws.
    /// </summary>
    public float GetDamFollowLevelDam(int index, int level)
    {
        return (float)System.Math.Round(StartDame[index] + 0.1 * (level - 1), 2);
    }

    public void SetBulletRate(float time)
    {
        // Fire yields the cached object each pass, so the new delay applies from the next wait
        // onward.
        _wait = new WaitForSeconds(time);
    }

     public System.Collections.IEnumerator Fire()
     {
        // The loop never ends by itself. Outside Play it keeps waiting without spawning, so firing
        // resumes as soon as the state returns to Play.
        while (true)
        {
            if (SKGameManager.stateGame == SKEnumDefineGame.StateGame.Play)
                InitBullet();
            yield return _wait;
        }
    }
    public void InitBullet()
    {
        // A max-bullet player always gets a 5-bullet volley. Otherwise the count comes from
        // NumBullet.
        CurrNumBullet = SKPlayerController.Instance.isMaxBullet ? 5 : NumBullet;
        // The sound is indexed by Id and plays even when Id matches none of the three patterns
        // below, in which case nothing spawns.
        SoundController.PlaySoundEffect(SoundController.Instance.BulletSounds[SKPlayerController.Id], 0.3f);
        if (SKPlayerController.Id == 0)
        {
            SpawnBullet1();
        }
        if (SKPlayerController.Id == 1)
        {
            SpawnBullet2();
        }
        if (SKPlayerController.Id == 2)
        {
            SpawnBullet3();
        }
    }

    /// <summary>
    /// Fans bullets by rotation, giving 2N-1 bullets for N = CurrNumBullet. The centre bullet is
    /// largest and gets the full level bonus. Each pair further out is rotated ±i·Angle, is 0.1
    /// smaller, and loses one level of bonus. For N = 3 at level 2, the centre has scale 1.1 and
    /// damage DamBullet + 0.4, the ±5° pair has 1.0 and +0.2, and the ±10° pair has 0.9 and +0.0.
    /// </summary>
    void SpawnBullet1()
    {
        _tempBullet = BulletPrefab.Spawn();
        // Resets the rotation for the centre bullet, since the loop leaves z set to the last
        // pair's angle.
        _tempAngle = Vector3.zero;
        // Only x of _tempPosition is ever assigned, so y and z stay zero.
        _tempPosition.x = 0;
        _tempScale = Vector3.one * 0.8f + CurrNumBullet * 0.1f * Vector3.one;
        _bonusDam = PercentBonus * SKPlayerController.Instance.LevelBullet;
        _tempBullet.Init(DamBullet + _bonusDam, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
        if (CurrNumBullet >= 2)
        {
            for (int i = 1; i < CurrNumBullet; i++)
            {
                _tempScale = Vector3.one * 0.8f + (CurrNumBullet - i) * 0.1f * Vector3.one;
                // When i exceeds LevelBullet this bonus is negative, so outer bullets can deal
                // less than DamBullet.
                _bonusDam = PercentBonus * (SKPlayerController.Instance.LevelBullet - i);
                _tempBullet = BulletPrefab.Spawn();
                _tempAngle.z = i * Angle;
                _tempBullet.Init(DamBullet + _bonusDam, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                // Each pair shares scale and damage and differs only in the sign of z.
                _tempBullet = BulletPrefab.Spawn();
                _tempAngle.z = -i * Angle;
                _tempBullet.Init(DamBullet + _bonusDam, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
            }
        }
    }

    /// <summary>
    /// Lays bullets side by side using x offsets in multiples of Step, with no level bonus. Cases 1
    /// to 3 spawn that many bullets, case 4 spawns 5 and case 5 spawns 7. In cases 4 and 5 the
    /// outer pairs also get a growing x tilt. Any count outside 1 to 5 spawns nothing.
    /// </summary>
    void SpawnBullet2()
    {
        var Step = 0.1f;

        // The x written by the 4 and 5 cases is reset too, so it tilts no later volley.
        _tempAngle = Vector3.zero;
        switch (CurrNumBullet)
        {
            case 1:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 2:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 3:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                // With three bullets the side pair sits at ±0.2 rather than ±0.1, which leaves
                // room for the centre one.
                _tempPosition.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 4:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 2;
                // The tilt is one Step less than the position multiplier: ±0.1 at ±0.2, ±0.2 at
                // ±0.3, and ±0.3 at ±0.4 in case 5.
                _tempAngle.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempAngle.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 3;
                _tempAngle.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 3;
                _tempAngle.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 5:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 2;
                _tempAngle.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempAngle.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 3;
                _tempAngle.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 3;
                _tempAngle.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 4;
                _tempAngle.x = -Step * 3;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 4;
                _tempAngle.x = Step * 3;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
        }
    }
    /// <summary>
    /// Uses the same positions and tilts as SpawnBullet2, but bullets nearer the centre fly faster.
    /// In case 5 with BulletSpeed 8, the speeds run 9.04 at the centre, then 8.96, 8.88 and 8
    /// moving outward.
    /// </summary>
    public void SpawnBullet3()
    {
        var Step = 0.1f;

        // Clears the tilt left by the previous volley's outermost pair.
        _tempAngle = Vector3.zero;
        switch (CurrNumBullet)
        {
            case 1:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 2:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 3:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                // Only the centre bullet is sped up in the three-bullet case.
                _tempBullet.Init(DamBullet, BulletSpeed * 1.1f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 4:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                // In case 4 the multipliers step down from 1.12 to 1.11 to 1.0 moving outward.
                _tempBullet.Init(DamBullet, BulletSpeed * 1.12f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 2;
                _tempAngle.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.11f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempAngle.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.11f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 3;
                _tempAngle.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 3;
                _tempAngle.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
            case 5:
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = 0;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.13f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 2;
                _tempAngle.x = -Step;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.12f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 2;
                _tempAngle.x = Step;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.12f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 3;
                _tempAngle.x = -Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.11f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 3;
                _tempAngle.x = Step * 2;
                _tempBullet.Init(DamBullet, BulletSpeed * 1.11f, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = -Step * 4;
                _tempAngle.x = -Step * 3;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                _tempBullet = BulletPrefab.Spawn();
                _tempPosition.x = Step * 4;
                _tempAngle.x = Step * 3;
                _tempBullet.Init(DamBullet, BulletSpeed, _tempPosition, _tempAngle, _tempScale);
                break;
        }
    }
}
