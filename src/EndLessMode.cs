using System.Collections;
using UnityEngine;

/// <summary>
/// The endless round: chickens keep flying in, stronger as GameData.TimePlay grows, drop eggs and
/// dive, until the ship dies; a better score becomes GameData.EHighScore.
/// </summary>
public class EndLessMode : MonoBehaviour
{
    public static EndLessMode Instance;
    // Living chickens per SKChicken.EndlessType (SKChicken counts its death down) and the most at once.
    public int[] NumChickens;
    public int[] MaxChickens = { 10, 5, 2 };
    // The SKLoadMap.GetChicken types that come in endless mode.
    public int[] Types = { 0, 1, 2, 3, 4, 5 };
    public float SpawnTime = 1f;
    // Health grows by HealthPer per second played (SKChicken.InitEnermy).
    public float HealthPer = 0.05f;
    public float EggSpeed = 1.5f;
    public int DiveChance = 5;
    public int BonusChance = 20;

    void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        StopAllCoroutines();
        NumChickens = new int[MaxChickens.Length];
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        var wait = new WaitForSeconds(SpawnTime);
        while (true)
        {
            yield return wait;
            if (SKGameManager.stateGame == StateGame.GameOver && GameData.Score > GameData.EHighScore)
                GameData.EHighScore = GameData.Score;
            if (SKGameManager.stateGame != StateGame.Play || SKPlayerController.isDie) continue;
            Spawn(Types[Random.Range(0, Types.Length)]);
            Attack();
        }
    }

    void Spawn(int type)
    {
        var map = SKLoadMap.Instance;
        var kind = map.chickenPrefab[type].GetComponent<SKChicken>().EndlessType;
        if (NumChickens[kind] >= MaxChickens[kind]) return;
        var chicken = map.GetChicken(type).GetComponent<SKChicken>();
        NumChickens[kind]++;
        chicken.transform.SetParent(map.transform);
        chicken.SetBonus(Random.Range(0, BonusChance) == 0 ? Random.Range(0, 5) : -1);
        chicken.InitEnermy(HealthPer);
        if (type == 0) chicken.SetTypeChicken0();
        // Flies in from above the field to a random place in its top half.
        chicken.posInit = new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 5.5f)) - map.transform.position;
        SKChickenManager.FlyIn(chicken, new Vector3(chicken.posInit.x, 8f - map.transform.position.y), Random.Range(1.5f, 2.5f));
    }

    void Attack()
    {
        var chicken = SKChickenManager.RandomChicken();
        if (chicken == null || !chicken.isDone) return;
        if (Random.Range(0, DiveChance) == 0)
        {
            chicken.SendMessage("MoveAttack", SendMessageOptions.DontRequireReceiver);
            return;
        }
        var item = SKChickenManager.Instance.InstanceItem(chicken.typeItem);
        if (!item) return;
        item.Init(chicken.transform.position, -1);
        // Eggs fall faster the longer the round lasts.
        item.EndlessInit(chicken.transform.position, EggSpeed + GameData.TimePlay * 0.01f);
    }
}
