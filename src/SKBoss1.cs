/*
 * Runs a boss that loops between moving and attacking, and reacts to damage. Start calls MoveDone,
 * which schedules Move; Move tweens to a random point, and when the tween completes Attack
 * switches the shot pattern and schedules Move again. OnHit lowers Health, scales the health bar
 * and picks an animation from the health ratio. At zero health it sets the game state to Win,
 * scatters loot, and SetDie plays the effect before recycling. OnDisable kills the tween and any
 * pending Move, which ends the loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;
using Spine.Unity;

public class SKBoss1 : GamePool<SKBoss1> {
	public float Health = 300f;
	public List<GameObject> goShotList;
	public float MaxHealth;
	public Transform trnSpam;
	public ParticleSystem Eff;
	public Transform spriteHealth;
	
	internal bool isBonus = false;
	internal bool isDone = false;
	internal bool isMove = false;
	internal bool isDie = false;
	internal Vector3 posInit;
	public SkeletonAnimation skAni;
	UbhShotCtrl shotCtrl;

	public TypeBoss typeBoss;
	public int id = -1;
	public bool _isRunning;
	void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	void OnEnable(){
		// Each re-enable of the pooled object resets Health to MaxHealth, replacing the initial
		// 300.
		Health = MaxHealth;
	}
	void Start(){
		MoveDone ();
		ShotControl (0);
	}
	void Init(){
		Eff.gameObject.SetActive (false);
		skAni.gameObject.SetActive (true);
		isDie = false;
	}
	void MoveDone(){
		spriteHealth.localScale = new Vector3 (1f, 1f, 1f);
		// Both arguments are ints, so the delay is a whole 0 to 4 seconds.
		Invoke ("Move",UnityEngine.Random.Range(0,5));
	}
	void Move(){
		ShotControl (0);
		// Picks x in [-2.5, 2.5] and y in [-1, 3.5], with a 3 to 6 second duration, and waits 1
		// second before the tween starts.
		transform.DOMove (new Vector3( UnityEngine.Random.Range(-2.5f,2.5f),  UnityEngine.Random.Range(-1f,3.5f)), UnityEngine.Random.Range(3f,6f)).SetDelay(1f).OnComplete (delegate {
			Attack();
		});
	}
	void OnHit(float prDame){
		if (isDie) return;
		PlayHitAnimation();
		// Clamps at zero, so Health 10 hit for 25 becomes 0 rather than -15.
		if(Health - prDame < 0){
			Health = 0;
		}else{
			Health -= prDame;
		}
		// Bar width is the health fraction: 150 of 300 gives an x scale of 0.5.
		spriteHealth.localScale = new Vector3 (Health/MaxHealth, 1f, 1f);
		if (Health <= 0) {
			Health = 0f;
			// Setting isDie makes any later OnHit return at the top, so loot and the win state
			// happen once.
			isDie = true;
			if(GameSetting.IsSound){
				GetComponent<AudioSource>().Play();
			}
			SKGameManager.Instance.DisableItemEnemy();
			SKGameManager.stateGame = StateGame.Win;
			// The int overload excludes the upper bound, giving 60 to 79 drops, each offset up to
			// 0.3 on x and y.
			int prCount = UnityEngine.Random.Range (60, 80);
			for (int i = 0; i < prCount; i++) {
				SKItem item = SKChickenManager.Instance.InstanceItem (TypeItem.Gold, TypeItem.Silver, TypeItem.DuiGa);
				if (item) {
					item.Init (transform.position + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), UnityEngine.Random.Range (-0.3f, 0.3f)), -1);
				}
			}
			StartCoroutine(SetDie());
		} else {
			// The coroutine started by PlayHitAnimation sets "100%" again 0.2 seconds later.
			skAni.AnimationName = stateOnHit();
		}
	}

	public void PlayHitAnimation()
    {
        // Only one flash coroutine runs at a time; hits inside the 0.2 second window do not
        // restart it.
        if (_isRunning)
            return;

        _isRunning = true;
        StartCoroutine(RunAnimtion());
    }
    public IEnumerator RunAnimtion ()
    {
        skAni.AnimationName = "100%-fire";
        yield return new WaitForSeconds(0.2f);
        skAni.AnimationName = "100%";
        _isRunning = false;
    }

    IEnumerator SetOnHit(){
		if (typeBoss != TypeBoss.Boss1) {
			yield break;
		}
		if (skAni.AnimationName == "hit") {
			yield break;
		}
		skAni.AnimationName = "hit";
		yield return new WaitForSeconds (1);
		skAni.AnimationName = "animation";
    }
	void OnDisable(){
		// Killing without completing keeps OnComplete from calling Attack after the boss is
		// disabled.
		transform.DOKill (false);
		CancelInvoke ("Move");
	}
	IEnumerator SetDie(){
		// Expects goShotList to hold at least two entries.
		goShotList [0].GetComponent<UbhShotCtrl> ().StopAllCoroutines ();
		goShotList [1].GetComponent<UbhShotCtrl> ().StopAllCoroutines ();
		Eff.gameObject.SetActive (true);
		skAni.gameObject.SetActive (false);
		Eff.Play ();
		yield return new WaitForSeconds (2f);
		SKLoadMap.isDone = true;
		Recycle ();
	}
	void ShotControl (int index) {
		// Once Health is zero, no pattern restarts. Otherwise the previous controller is stopped
		// first, so only one pattern fires at a time: index 0 while moving, 1 while attacking.
		if (Health == 0) {
			return;
		}
		if (shotCtrl != null) {
			shotCtrl.StopShotRoutine ();
		}

		shotCtrl = goShotList [index].GetComponent<UbhShotCtrl> ();
		if (shotCtrl != null) {
			shotCtrl.StartShotRoutine ();
		}
	}
	void Attack(){
		skAni.AnimationName = stateNormal();
		ShotControl (1);
		// Schedules the next Move, which keeps the move and attack loop going.
		Invoke ("Move",UnityEngine.Random.Range(5f,6f));
	}
	private string stateNormal()
	{
		switch (typeBoss)
		{
		case TypeBoss.Boss1:
			return "hit";
		case TypeBoss.Boss2:
			// id records the last bonus stage dropped, and each stage fires only when id holds the
			// previous stage. For example, 150/300 = 0.5 with id -1 calls EffHit(0), and later
			// calls at 0.5 drop nothing.
			float a = Health / MaxHealth;
			if(a>0.6f){
				return "100%-fire";
			}else if (a>0.3f){
				if (id == -1)
				{
					EffHit(0);
				}
				return "60%-fire";
			}else if (a> 0.1f){
				if (id == 0)
				{
					EffHit(1);

				}
				return "30%-fire";
			}else{
				if (id == 1)
				{
					EffHit(2);
				}
				return "10%-fire";
			}
        case TypeBoss.Boss3:
        case TypeBoss.Boss4:
        default:
			return "hit";
		}
	}

	void EffHit(int prId)
	{
		// Int range, so the index is -1 to 4.
		int index = UnityEngine.Random.Range (-1, 5);
		SKItem item = SKChickenManager.Instance.InstanceItem (TypeItem.BonusBullet);
		if (item) {
			item.Init (transform.position, index);
		}
		id = prId;
	}

	/// <summary>
	/// Uses the same health thresholds and bonus checks as stateNormal, so either path can trigger
	/// a stage drop.
	/// </summary>
	private string stateOnHit()
	{
		switch (typeBoss)
		{
        	case TypeBoss.Boss1:
			return "animation";
		case TypeBoss.Boss2:
			float a = Health / MaxHealth;
			if(a>0.6f){
				return "100%";
			}else if (a>0.3f){
				if (id == -1)
				{
					EffHit(0);
				}

				return "60%";
			}else if (a> 0.1f){
				if (id == 0)
				{
					EffHit(1);

				}
				return "30%";
			}else{
				if (id == 1)
				{
					EffHit(2);
				}
				return "10%";
			}
		case TypeBoss.Boss3:
		case TypeBoss.Boss4:
		default:
			return "animation";
		}
	}

}
