/*
 * Drives a boss through the same move and attack loop. MoveDone resets the bonus stage, starts
 * pattern 0 and schedules Move. Move tweens to a random point and then Attack, which switches to
 * pattern 1 and schedules Move again. Hits only flash the animation; the stage animation is chosen
 * in stateNormal at each Attack. On death the boss drops loot, adds BossScore to GameData.Score,
 * sets AchievementStatistic.KillBoss to 3, plays the effect and recycles.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;
using Spine.Unity;

public class SKBoss3 : GamePool<SKBoss3> {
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

	public int id = -1;
	public bool _isRunning;
	void OnEnable(){
		Health = MaxHealth;
		// Resets the animation to the full-health name along with Health.
		skAni.AnimationName = "100%";
	}
	void Init(){
		Eff.gameObject.SetActive (false);
		skAni.gameObject.SetActive (true);
		isDie = false;
	}
	void MoveDone(){
		// Clearing id lets every bonus stage drop again.
		id = -1;
		ShotControl (0);
		spriteHealth.localScale = new Vector3 (1f, 1f, 1f);
		// Float overload, so the delay is any value from 2 to 5 seconds.
		Invoke ("Move",UnityEngine.Random.Range(2f,5f));
	}
	void Move(){
		ShotControl (0);
		// Unlike the y range in Move of SKBoss1, the lowest y here is 0.
		transform.DOMove (new Vector3( UnityEngine.Random.Range(-2.5f,2.5f),  UnityEngine.Random.Range(0f,3.5f)), UnityEngine.Random.Range(3f,6f)).SetDelay(1f).OnComplete (delegate {
			Attack();
		});
	}
    public void PlayHitAnimation()
    {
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
    void OnHit(float prDame){
		if (isDie) return;
        PlayHitAnimation();
		if(Health - prDame < 0){
			Health = 0;
		}else{
			Health -= prDame;
		}
		spriteHealth.localScale = new Vector3 (Health/MaxHealth, 1f, 1f);
		// isDie is set only after the loot loop, and it is what makes later OnHit calls return.
		if (Health <= 0) {
			SKGameManager.Instance.DisableItemEnemy();
			SKGameManager.stateGame = StateGame.Win;
			// Gives 80 to 89 drops, drawn from four item types.
			int prCount = UnityEngine.Random.Range (80, 90);
			for (int i = 0; i < prCount; i++) {
				SKItem item = SKChickenManager.Instance.InstanceItem (TypeItem.Gold, TypeItem.Silver, TypeItem.ThitGa1, TypeItem.ThitGa2);
				if (item) {
					item.Init (transform.position + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), UnityEngine.Random.Range (-0.3f, 0.3f)), -1);
				}
			}
			Health = 0f;
			isDie = true;
			StartCoroutine(SetDie());
		} 
	}
	void OnDisable(){
		transform.DOKill (false);
		CancelInvoke ("Move");
	}
	IEnumerator SetDie(){

		// Score and the achievement are recorded before the 2 second wait, as soon as death
		// begins.
		GameData.Score +=  GetComponent<BossScore>().Score;
		AchievementStatistic.KillBoss = 3;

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
		// A dead boss never restarts shooting, and the previous controller is stopped, so only one
		// pattern runs.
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
		Invoke ("Move",UnityEngine.Random.Range(5f,6f));
	}
	private string stateNormal()
	{
		// For example, 80/300 ≈ 0.27 with id 0 calls EffHit(1) and sets id to 1, so the next
		// Attack at that ratio does not drop again.
		float a = Health / MaxHealth;

            if (a > 0.6f)
            {
				return "100%";
            }else if (a > 0.3f)
            {
				if (id == -1)
				{
					EffHit(0);
				}
				return "60%";
			}else if (a > 0.1f)
			{
				if(id == 0)
				{
					EffHit(1);
				}
                return "30%";
            }
            else
			{
                if (id == 1)
                {
                    EffHit(2);
                }
                return "10%";
			}
	}

    void EffHit(int prId)
    {
        // The int overload returns -1 to 4.
        int index = UnityEngine.Random.Range(-1, 5);
        SKItem item = SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet);
        if (item)
        {
            item.Init(transform.position, index);
        }
        id = prId;
    }
}
