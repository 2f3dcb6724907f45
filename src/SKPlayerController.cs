/*
 * Moves the player ship and handles its life cycle. InitPlayer must run first: it sets drag limits
 * from the camera, resets bullet level and type, and starts the bullet manager firing. In the
 * Waiting state the first press outside the UI starts the run. After that, each frame the mouse or
 * the first touch drags the ship by a stored offset. Lifting the finger slows time and shows the
 * rocket button. An enemy trigger costs a life and plays the death sequence. It then opens the
 * continue popup, which leads to Revive or SetGameOver.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SKPlayerController : MonoBehaviour
{
    public static SKPlayerController Instance;
    /// <summary>
    /// Index of the current bullet type, set only by SetBulletType. It picks bullet data and is
    /// compared with picked-up item ids in SetBullet.
    /// </summary>
    public static int Id;

    /// <summary>
    /// Static flag set by OnHit and cleared by OnInit. While true, Update skips input and movement,
    /// and OnHit ignores further hits.
    /// </summary>
    public static bool isDie;

    /// <summary>
    /// When false, Update stops moving the ship, and OnStartMove and OnEndMove return early.
    /// </summary>
    public bool IsMove2 = true;
    private int _pointerId;

    public GameObject EffectDie;
    public ParticleSystem Particle;
    public GameObject Duoi;

    public Vector3 DefaultPosition;
    public Transform[] arrGun1;
    public SkeletonAnimation Animation;

    public Button btnRocket;
    public Button btnPause;
    public GameObject goSafe;

    public GameObject goEffStartBullet5;

    public Vector3 deltaPos;
    public GameObject goRocket;

    public Transform trContent;

    public Transform trRocket;

    private float _limitMinX;
    private float _limitMinY;
    private float _limitMaxX;
    private float _limitMaxY;
    private bool _isMove;

    /// <summary>
    /// Damage, speed and fire rate lists are indexed by bullet type in SetBulletType, so a type
    /// must be 0 to 2 while each list holds three values.
    /// </summary>
    public List<float> _damBullet = new List<float> { 9, 6, 12 };

    public List<float> _speedBullet = new List<float> { 9, 6, 12 };

    public List<float> _rateAttack = new List<float> { .1f, .1f, .1f };
    /// <summary>
    /// Y coordinate where SetGameOver parks the ship before disabling it.
    /// </summary>
    private float dyInit = -8f;
    /// <summary>
    /// Half width of the horizontal window around the ship in which isOnScreen accepts targets.
    /// </summary>
    private float dXBullet5 = 1.5f;
    /// <summary>
    /// Pointer id passed to IsPointerOverGameObject. It stays -1 (the mouse) on desktop and becomes
    /// 0 (the first touch) on mobile in Awake.
    /// </summary>
    private int _eventIndex = -1;

    private float dxDie;
    public bool isMaxBullet;

    public PolygonCollider2D _collider;

    public bool _isProtect;

    /// <summary>
    /// Setting the level sends the bullet count, capped at 5, to the bullet manager. For example,
    /// level 7 gives 5 bullets. It then recomputes damage from the saved level of the current type
    /// and sets the bonus to 20% of that damage, replacing any damage set earlier by SetBulletType.
    /// </summary>
    public int LevelBullet
    {
        get { return _levelBullet; }
        set
        {
            _levelBullet = value;
            SKBulletManager.Instance.NumBullet = _levelBullet > 5 ? 5 : _levelBullet;
            SKBulletManager.Instance.DamBullet = SKBulletManager.Instance.GetDamFollowLevelDam(Id, GameData.BulletInfors[Id].BulletLevel);
            SKBulletManager.Instance.PercentBonus = SKBulletManager.Instance.DamBullet * 0.2f;
        }
    }
    private int _levelBullet;

    public Texture2D ScreenShot;

    private void Awake()
    {
        Instance = this;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _eventIndex = 0;
        }
        // Start position captured once; InitPlayer and Revive return the ship here.
        DefaultPosition = transform.position;
    }

    private void Start()
    {
        // Buffer sized to the screen at start and reused by every ShareImageShot capture.
        ScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
    }

    private void OnDisable()
    {
        // Stopping invokes here also ends the repeating screenshot and any pending CancelMaxBullet
        // call.
        StopAllCoroutines();
        CancelInvoke();
        SKBulletManager.Instance.StopFire();
    }

    public void InitPlayer()
    {
        Particle.startColor = GameController.Instance.CatEffectColors[GameData.SelectedShip];
        Animation.skeletonDataAsset = SKGameManager.Instance.SpineAnim[GameData.SelectedShip];
        Animation.Initialize(true);
        // Bounds come from the orthographic camera. With size 6.4 and aspect 0.5625, half width is
        // 3.6, so x stays in [-3.4, 3.4] and y in [-4.6, 6.1], leaving extra room at the bottom.
        float halfCameraHeight = Camera.main.orthographicSize;
        float halfCameraWidth = Camera.main.aspect * halfCameraHeight;
        _limitMaxX = halfCameraWidth - 0.2f;
        _limitMinX = -_limitMaxX;
        _limitMaxY = halfCameraHeight - 0.3f;
        _limitMinY = -_limitMaxY + 1.5f;
        transform.position = DefaultPosition;
        // The level setter runs before SetBulletType, so the final damage is the type's base value
        // from _damBullet.
        LevelBullet = 1;
        isMaxBullet = false;
        // OnInit clears isDie first; otherwise OnEndMove would return early and leave _isMove set.
        OnInit();
        OnEndMove();
        SetBulletType(GameData.BulletType);
        SKBulletManager.Instance.StartFire();
    }

    public void OnInit()
    {
        EffectDie.SetActive(false);
        // Resets the tilt that OnMove applies while dragging.
        transform.eulerAngles = Vector2.zero;
        transform.localScale = Vector3.one;
        isDie = false;
        _collider.enabled = true;
        Animation.gameObject.SetActive(true);
        Duoi.SetActive(true);
        // Only takes effect in the Play state, because SetButtonRocket returns otherwise.
        SetButtonRocket(false);
        gameObject.SetActive(true);
    }

    public void SetBulletType(int type)
    {
        SKBulletManager.Instance.SetBulletRate(_rateAttack[type]);
        SKBulletManager.Instance.BulletSpeed = _speedBullet[type];
        SKBulletManager.Instance.DamBullet = _damBullet[type];
        Id = type;
    }

    /// <summary>
    /// Accepts a point only inside the fixed area with |x| &lt; 3.6, y above the ship and below
    /// 6.8, and within 1.5 of the ship in x. With the ship at x 0, an enemy above it at x 1 passes
    /// and one at x 2 fails.
    /// </summary>
    private bool isOnScreen(Vector3 pos)
    {
        if (pos.x > -3.6f && pos.x < 3.6f)
        {
            if (pos.y > transform.position.y && pos.y < 6.8f)
            {
                if (Mathf.Abs(pos.x - transform.position.x) < dXBullet5)
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal GameObject getTargetBullet5()
    {
        var list = SKLoadMap.Instance.GetListEnemy();
        if (list.Count > 0)
        {
            // Candidates are sorted by distance to the ship. One of the nearest three (or fewer)
            // is picked at random, since Random.Range excludes the upper bound.
            var targets = list.Where(x => isOnScreen(x.transform.position)).OrderBy(k => Vector2.Distance(k.transform.position, transform.position)).ToList();
            if (targets.Count > 0)
            {
                int index = targets.Count > 3 ? 3 : targets.Count;
                return targets[Random.Range(0, index)].gameObject;
            }
        }
        // Returns null when no enemy exists or none lies in the window.
        return null;
    }

    public void StopAll()
    {
        CancelInvoke();
        StopAllCoroutines();
        // Also kills the DOTween moves and scales running on the ship.
        transform.DOKill();
    }

    /// <summary>
    /// Shield lasts 1 second, then waits while the loading screen is shown, then 4 more seconds.
    /// WaitForSeconds uses scaled time, so slow motion stretches it.
    /// </summary>
    internal IEnumerator SetSafe()
    {
        goSafe.SetActive(true);
        _isProtect = true;
        yield return new WaitForSeconds(1);
        yield return new WaitUntil(() => !SKGameManager.Instance.loadingManager.gameObject.activeSelf);
        yield return new WaitForSeconds(4);
        goSafe.SetActive(false);
        _isProtect = false;
    }

    private void CancelMaxBullet()
    {
        isMaxBullet = false;
    }

    internal void SetBullet(int prId)
    {
        // Ids 3 and 4 are special items; any other id is a bullet type. Picking up the current
        // type raises the level, while another type switches type and keeps the level.
        if (prId == 3)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.ItemUpgrade);
            LevelBullet += 1;
        }
        else if (prId == 4)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.ItemS);
            isMaxBullet = true;
            // Cancelling first restarts the 5 second window when the item is picked up again
            // before it ends.
            CancelInvoke(nameof(CancelMaxBullet));
            Invoke(nameof(CancelMaxBullet), 5);
        }
        else
        {
            if (Id == prId)
            {
                SoundController.PlaySoundEffect(SoundController.Instance.ItemUpgrade);
                LevelBullet += 1;
            }
            else
            {
                SoundController.PlaySoundEffect(SoundController.Instance.ItemChangeBullet);
                SetBulletType(prId);
            }
        }
    }

    private void Update()
    {
        // Setting the state to Ready right away keeps later frames of the same press from starting
        // the run twice.
        if (SKGameManager.stateGame == StateGame.Waiting)
        {
            if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject(_eventIndex))
            {
                PageManager.Instance.GamePage.ResetScore();
                SKGameManager.stateGame = StateGame.Ready;
                transform.DOMove(transform.position + Vector3.up / 3, .5f).SetEase(Ease.OutBack, 4);
                LeanTween.value(gameObject, (value) => BackgroundScroll.Instance.Speed = value, BackgroundScroll.Instance.Speed, 1, 1.5f);
                transform.DOScale(.8f, .5f).OnComplete(() =>
                {
                    SKGameManager.stateGame = StateGame.Play;
                    // Starting a drag at the current pointer lets the still-held press keep moving
                    // the ship once play begins.
                    OnStartMove(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    PageManager.Instance.GamePage.ReadyAniamation.RunEffect(() =>
                    {
                        if (gameObject.activeInHierarchy)
                        {
                            SKLoadMap.Instance.RunGame();
                            StartCoroutine(SetSafe());
                        }
                        InvokeRepeating(nameof(TakeScreenshot), 2, 60);
                    });
                    PageManager.Instance.GamePage.PageAnimation.RunAnimationIn(null);
                });
            }
            // Waiting frames never reach the play-time counter below.
            return;
        }
        if (!IsMove2) return;
        if (isDie) return;
        if (SKGameManager.stateGame == StateGame.Play || SKGameManager.stateGame == StateGame.Win)
        {
            // Two touches run the game at double speed and one restores the default; with no touch
            // the scale is left as it is.
            if (Input.touches.Length == 2)
            {
                Time.timeScale = 2;
            }
            else if (Input.touches.Length == 1)
            {
                Time.timeScale = GameData.DefaultTime;
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                MobileMove();
            }
            else
            {
                PCMove();
            }
        }
        // Play time grows only in non-Waiting frames while the ship is alive and movable, using
        // scaled time.
        GameData.TimePlay += Time.deltaTime;
    }

    public void TakeScreenshot()
    {
        // Captures only during active play with the popup hidden.
        if (SKGameManager.stateGame == StateGame.Play && !GamePage.Instance.Popup.gameObject.activeInHierarchy)
        {
            StartCoroutine(ShareImageShot());
        }
    }

    private IEnumerator ShareImageShot()
    {
        // ReadPixels needs the finished frame, so the read waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        ScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    }

    private void PCMove()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnStartMove(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else if (Input.GetMouseButton(0))
        {
            OnMove(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnEndMove();
        }
    }
    
    int fingerId;

    Touch touch;

    /// <summary>
    /// Follows only the first touch. If that touch's finger changes mid-move, the offset is
    /// re-anchored so the ship does not jump.
    /// </summary>
    private void MobileMove()
    {
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                fingerId = touch.fingerId;
                OnStartMove(Camera.main.ScreenToWorldPoint(touch.position));
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (fingerId != touch.fingerId)
                {
                    fingerId = touch.fingerId;
                    OnStartMove(Camera.main.ScreenToWorldPoint(touch.position));
                }
                OnMove(Camera.main.ScreenToWorldPoint(touch.position));
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                OnEndMove();
            }
        }
    }

    private void OnStartMove(Vector3 position)
    {
        // Presses that land on UI, such as the rocket or pause buttons, do not start a drag.
        if (EventSystem.current.IsPointerOverGameObject(_eventIndex)) return;
        if (SKGameManager.stateGame == StateGame.GameOver || SKGameManager.stateGame == StateGame.Pause || isDie || !IsMove2) return;
        Time.timeScale = GameData.DefaultTime;
        // The offset keeps the ship at the same distance from the pointer instead of snapping
        // under it.
        deltaPos = transform.position - position;
        _isMove = true;
        SetButtonRocket(false);
    }


    Vector3 tempPosition;

    private void OnMove(Vector3 position)
    {
        if (_isMove)
        {
            // The target is clamped to the InitPlayer limits before moving.
            tempPosition = position + deltaPos;
            if (tempPosition.x < _limitMinX) tempPosition.x = _limitMinX;
            if (tempPosition.x > _limitMaxX) tempPosition.x = _limitMaxX;
            if (tempPosition.y < _limitMinY) tempPosition.y = _limitMinY;
            if (tempPosition.y > _limitMaxY) tempPosition.y = _limitMaxY;
            // Tilt is 20 degrees per unit of horizontal gap, so moving right gives a negative
            // angle.
            transform.eulerAngles = new Vector3(0, 0, transform.position.x - tempPosition.x) * 20;
            // Covers LefpSpeed times deltaTime of the remaining gap each frame; at 10 and 0.016 s
            // that is 16%.
            transform.position = Vector2.Lerp(transform.position, tempPosition, LefpSpeed * Time.deltaTime);
        }
    }

    public int LefpSpeed = 10;

    private void OnEndMove()
    {
        if (SKGameManager.stateGame == StateGame.GameOver || SKGameManager.stateGame == StateGame.Pause || isDie || !IsMove2) return;
        _isMove = false;
        if (SKGameManager.stateGame == StateGame.Play)
        {
            // Releasing during Play drops to 0.2 speed until the next press restores the default
            // in OnStartMove.
            Time.timeScale = 0.2f;
        }
        SetButtonRocket();
    }

    private void SetButtonRocket(bool isShow = true)
    {
        if (SKGameManager.stateGame != StateGame.Play) return;
        btnRocket.gameObject.SetActive(isShow);
        // The button is shown but not clickable when no rockets are left.
        btnRocket.interactable = GameData.Rocket > 0;
        btnRocket.transform.position = trRocket.position;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.transform.tag == "Enemy")
        {
            // The enemy's parent takes 50 damage through SendMessage, and nothing fails if it has
            // no OnHit.
            coll.transform.parent.SendMessage("OnHit", 50, SendMessageOptions.DontRequireReceiver);
            OnHit();
        }
    }

    internal SKRocket InstanceRocket()
    {
        var rocket = goRocket.GetComponent<SKRocket>().Spawn();
        rocket.transform.localScale = Vector3.one;
        return rocket;
    }

    private IEnumerator CheckState()
    {
        // Waits until OnInit clears isDie. It then asks the map to check the wave if no
        // SKThienThach and no SKChicken remain under their parents.
        yield return new WaitUntil(() => isDie == false);
        if (!GameLoad.Instance.ThienThanchSpawn.GetComponentInChildren<SKThienThach>() && !SKLoadMap.Instance.GetComponentInChildren<SKChicken>())
        {
            SKLoadMap.Instance.CheckWave();
        }
    }

    private void OnHit()
    {
        // Hits are ignored while dead, while the shield is active, or after the game has ended or
        // been won.
        if (isDie || goSafe.activeSelf || _isProtect) return;
        if (SKGameManager.stateGame == StateGame.GameOver || SKGameManager.stateGame == StateGame.Win) return;
        SKGameManager.Instance.SetLife(-1);
        Time.timeScale = GameData.DefaultTime;
        // Remembers the death x so SetGameOver can park the ship there.
        dxDie = transform.position[0];
        btnRocket.gameObject.SetActive(false);
        isDie = true;
        StartCoroutine(PlayerDie());
        SoundController.PlaySoundEffect(SoundController.Instance.PlayerDie);
    }

    private IEnumerator PlayerDie()
    {
        EffectDie.SetActive(true);
        Duoi.SetActive(false);
        _collider.enabled = false;
        Animation.gameObject.SetActive(false);
        // Setting GameOver here stops OnStartMove and OnEndMove and blocks further hits.
        SKGameManager.stateGame = StateGame.GameOver;
        yield return new WaitForSeconds(2f);
        // Time is frozen only after the 2 second death effect, then the continue popup gets Revive
        // and SetGameOver as its two outcomes.
        Time.timeScale = 0f;
        PageManager.Instance.GamePage.PopupContinue.Show(Revive, SetGameOver);
    }

    private void Revive()
    {
        if (GameData.PlayMode == 1)
        {
            // In play mode 1 the level is halved rounding up, with a minimum of 1. For example 5
            // becomes 6 then 3, and 1 becomes 2 then 1. Each assignment runs the setter.
            if (LevelBullet % 2 != 0)
            {
                LevelBullet += 1;
            }
            LevelBullet = (int)(LevelBullet / 2f);
            if (LevelBullet == 0) LevelBullet = 1;
        }
        Time.timeScale = GameData.DefaultTime;
        OnInit();
        StartCoroutine(SetSafe());
        SKGameManager.stateGame = StateGame.Play;
        transform.position = DefaultPosition;
    }

    public void SetGameOver()
    {
        Time.timeScale = 1f;
        StartCoroutine(CheckState());
        SKGameManager.stateGame = StateGame.GameOver;
        SKGameManager.Instance.ChangeState(StateGame.GameOver);
        // Parks the ship at the death x and dyInit, then disables it, which also triggers
        // OnDisable.
        transform.position = new Vector3(dxDie, dyInit);
        gameObject.SetActive(false);
    }
}
