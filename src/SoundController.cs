/*
 * Singleton that plays background music on one AudioSource and sound effects through a pool of
 * reusable AudioSources on the same object. A source moves from Pools to Spawns when it starts an
 * effect. When Pools is empty, finished sources are swept back, and a new source is added only if
 * none is free. Music and effects each check their saved setting before playing, and the static
 * wrappers route through Instance, which Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    #region Variables
    public static SoundController Instance;

    // kiem tra am thanh
    // They follow the saved settings that the pause panel's switches write.
    public bool OnSound { get { return GameSetting.IsSound; } set { PlayerPrefs.SetInt(GameTag.Sound, value ? 1 : 0); } }
    /// <summary>
    /// Music is on only when the saved value is exactly 1, and a missing key reads as 0, so music
    /// starts off until the setting is written.
    /// </summary>
    public bool OnMusic { get { return PlayerPrefs.GetInt(GameTag.music) == 1; } set { PlayerPrefs.SetInt(GameTag.music, value ? 1 : 0); } }

    // doi tuong sound cua background
    public AudioSource BackgroundSound;

    // danh sach doi tuong sound effect
    public List<AudioSource> Pools;
    public List<AudioSource> Spawns;

    public AudioClip Home;
    public AudioClip SelectLevel;
    public AudioClip GamePlay;
    public AudioClip Loading;
    public AudioClip Tick;
    public AudioClip BgScript;
    public AudioClip GunAttackSound;

    public AudioClip Boss2Damaged;
    public AudioClip Boss3Damaged;
    public AudioClip Boss4Damaged;
    public AudioClip Boss5Damaged;

    public AudioClip EnermyHitDam;
    public AudioClip EnermyDie;
    public AudioClip ButtonClick;
    public AudioClip Victory;
    public AudioClip Defeat;

    public List<AudioClip> BulletSounds;

    public AudioClip PlayerDie;

    public AudioClip UpgradeComplete;

    public AudioClip SpaceShipAttack;
    public AudioClip RocketFire;

    public AudioClip HitDuiGa;
    public AudioClip HitCoin;
    public AudioClip HitHamberger;
    public AudioClip ThitGa;

    public AudioClip ItemUpgrade;
    public AudioClip ItemS;

    public AudioClip ItemChangeBullet;

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        Instance = this;
        // Background music gets its own AudioSource, kept apart from the effect lists.
        BackgroundSound = this.gameObject.AddComponent<AudioSource>();
    }

    #endregion

    #region Methods

    public void PlayBg(AudioClip clip, float volume = 1, bool loop = true)
    {
        if (OnMusic)
        {
            BackgroundSound.clip = clip;
            BackgroundSound.volume = volume;
            BackgroundSound.loop = loop;
            BackgroundSound.Play();
        }
    }

    public static void PlayBackgroundSound(AudioClip clip, float volume = 1, bool loop = true)
    {
        Instance.PlayBg(clip, volume, loop);
    }
    public static void StopBackgroundSound()
    {
        Instance.BackgroundSound.Stop();
    }
    public void PlayEffect(AudioClip clip, float volume = 1)
    {
        if (!OnSound) return;

        if (Pools.Count > 0)
        {
            Pools[0].clip = clip;
            Pools[0].volume = volume;
            Pools[0].Play();
            Spawns.Add(Pools[0]);
            Pools.RemoveAt(0);
        }
        else
        {
            int count = Spawns.Count;
            bool getIt = false;
            // The index advances only when a source is kept, because RemoveAt shifts the next
            // source into slot i.
            for (int i = 0; i < count; )
            {

                if (!Spawns[i].isPlaying)
                {
                    getIt = true;
                    Pools.Add(Spawns[i]);
                    Spawns.RemoveAt(i);
                    count--;
                }
                else
                {
                    i++;
                }
            }

            if (getIt)
            {
                // Retries through the static wrapper, and since Pools now holds at least one
                // source, the retry takes the first branch.
                PlaySoundEffect(clip, volume);
            }
            else
            {
                // Every source is busy, so one more component is added; it stays in Spawns and is
                // reused once it finishes.
                AudioSource newSound = this.gameObject.AddComponent<AudioSource>();
                newSound.clip = clip;
                newSound.volume = volume;
                newSound.Play();
                Spawns.Add(newSound);
            }
        }
    }

    public static void PlaySoundEffect(AudioClip clip, float volume = 1)
    {
        Instance.PlayEffect(clip, volume);
    }

    public static void StopSoundEffect()
    {
        // Always works on slot 0, which is valid because each pass removes it, and count is fixed
        // up front so every source moves back to Pools.
        int count = Instance.Spawns.Count;
        for (int i = 0; i < count; i++)
        {
            Instance.Spawns[0].Stop();
            Instance.Pools.Add(Instance.Spawns[0]);
            Instance.Spawns.RemoveAt(0);
        }
    }

    public static void StopAll()
    {
        StopBackgroundSound();
        StopSoundEffect();
    }


    #endregion
}
