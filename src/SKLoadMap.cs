/*
 * Builds and runs the waves of a level: it parses a text map from Resources into per-wave
 * settings, spawns enemies, meteors or a boss for each wave, and decides when to advance or end
 * the level. Arcade play runs RunGame, LoadArcadeMode, Init, LoadFullMap, LoadWave and then
 * LoadMap, which starts one coroutine per grid cell and then CheckWave; its CheckTurn waits for
 * the board to clear before calling LoadWave for the next wave. Wave state lives in static fields
 * (currentWave, countWave, idBoss, infoMap, distance, width, isDone) that the spawn coroutines and
 * grid helpers read, so a wave's settings must be applied before its enemies are placed. Endless
 * play is handed to EndLessMode once the opening boosts are granted.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

public class SKLoadMap : MonoBehaviour
{
    public static SKLoadMap Instance;
    /// <summary>
    /// Line separators for wave blocks; a \r\n pair is cut at each of its characters, and
    /// RemoveEmptyEntries drops the empty piece left between them.
    /// </summary>
    private static readonly string[] SPLIT_VAL = new string[] { "\n", "\r", "\r\n" };
    /// <summary>
    /// Grid cell size that GridToVector and GridToVector2 use when no size is passed; LoadMap
    /// overwrites it with each wave's distance= value.
    /// </summary>
    internal static float distance = 0.8f;
    /// <summary>
    /// Column count used to centre the grid; LoadMap sets it from the wave's largest dx, so these
    /// defaults hold until the first wave loads.
    /// </summary>
    private static int width = 7, height = 6;
    /// <summary>
    /// Filled in the Inspector; PreInit replaces each entry with a clone under this object, and
    /// GetChicken indexes it by enemy type number.
    /// </summary>
    public List<Chicken> chickenPrefab;
    public MonoBehaviour[] arrChicken, arrThienThach, arrBoss;
    public List<SKBulletBoss> SkBulletBoss;
    /// <summary>
    /// Half-width of the side-to-side sway that Move runs on this object.
    /// </summary>
    private float disMove = 0.2f;
    /// <summary>
    /// Set by a spawn coroutine once an enemy or meteor is placed; CheckTurn waits for it so an
    /// empty board before spawning is not taken as a cleared wave.
    /// </summary>
    internal static bool isDone = false;

    private MonoBehaviour clsBoss;
    private TextAsset data;

    /// <summary>
    /// currentWave is the 1-based wave in play; countWave is the number of waves parsed for the
    /// map.
    /// </summary>
    public static int countWave, currentWave;
    private List<InfoMap> listInfoMap;
    /// <summary>
    /// Boss prefab index from the map's boss= line; -1 means the level has no boss wave.
    /// </summary>
    internal static int idBoss;
    /// <summary>
    /// Settings of the wave being played, read by the spawn coroutines after their delays.
    /// </summary>
    internal static InfoMap infoMap;
    /// <summary>
    /// Handles of the running LoadMap and CheckTurn coroutines, kept so a new call can stop the
    /// previous one.
    /// </summary>
    private Coroutine run, check;

    private void Awake()
    {
        Instance = this;
        PreInit();
    }

    private void PreInit()
    {
        // Each serialized prefab is swapped for a clone parented here and passed to Recyle, so
        // GetChicken later spawns from these clones and not from the project assets.
        for (var i = 0; i < chickenPrefab.Count; i++)
        {
            chickenPrefab[i] = Instantiate(chickenPrefab[i].gameObject, transform).GetComponent<Chicken>();
            chickenPrefab[i].Recyle();
        }

        for (var i = 0; i < SkBulletBoss.Count; i++)
        {
            SkBulletBoss[i] = Instantiate(SkBulletBoss[i], transform).GetComponent<SKBulletBoss>();
            SkBulletBoss[i].Recyle();
        }
    }

    /// <summary>
    /// Editor menu action that rebuilds chickenPrefab from arrChicken in the same order, keeping
    /// list index equal to enemy type number.
    /// </summary>
    [ContextMenu("UpdateReference")]
    public void UpdateReference()
    {
        chickenPrefab.Clear();
        foreach (var chicken in arrChicken) chickenPrefab.Add(chicken.GetComponent<Chicken>());
    }

    private System.Collections.IEnumerator CheckBuyBullet()
    {
        // Yields before handing out the boosts.
        yield return new WaitForSeconds(0);
        // Each unit of Boost1 drops one bonus-bullet item at a random x in -3.2..3.2 just above
        // the top with value 3; Boost2 does the same with value 4. Each counter is zeroed
        // afterwards so the items are not granted twice.
        if (GameData.Boost1 > 0)
        {
            for (int i = 0; i < GameData.Boost1; i++)
            {
                Vector2 pos = new Vector2(Random.Range(-3.2f, 3.2f), Random.Range(7f, 7.5f));
                SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet).Init(pos, 3);
            }
            GameData.Boost1 = 0;
        }

        if (GameData.Boost2 > 0)
        {
            for (int i = 0; i < GameData.Boost2; i++)
            {
                Vector2 pos = new Vector2(Random.Range(-3.2f, 3.2f), Random.Range(7f, 7.5f));
                SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet).Init(pos, 4);
            }
            GameData.Boost2 = 0;
        }

        // Boost3 is added to the rocket count in one go rather than dropped as items, then
        // cleared.
        GameData.Rocket += GameData.Boost3;
        GameData.Boost3 = 0;
    }

    public void StartGame()
    {
        // Arcade map 1 shows the tutorial; in any other case the tutorial is hidden if it is still
        // showing.
        if (GameData.PlayMode == 0 && GameData.CurrentMap == 1)
            PageManager.Instance.TutorialScript.ShowPage();
        else
        {
            if (PageManager.Instance.TutorialScript.gameObject.activeInHierarchy) 
                PageManager.Instance.TutorialScript.gameObject.SetActive(false);
        }

        // Restores normal time, puts the game in Waiting and starts the loading screen, which
        // calls LoadNewGame as its callback.
        Time.timeScale = 1;
        SKGameManager.stateGame = StateGame.Waiting;
        BackgroundScroll.Instance.Speed = 30;
        PageManager.Instance.LoadingManager.RunLoading(LoadNewGame);
        SKPlayerController.Instance.btnRocket.gameObject.SetActive(false);
        GameData.TimePlay = 0f;
    }

    public void LoadNewGame()
    {
        GameData.Score = 0;
        GameData.Coin = 0;
        API.HideBanner();
        // Deactivates every meteor left under the spawn parent from a previous game.
        for (var i = 0; i < GameLoad.Instance.ThienThanchSpawn.childCount; i++)
            GameLoad.Instance.ThienThanchSpawn.GetChild(i).gameObject.SetActive(false);
        Time.timeScale = GameData.DefaultTime;
    }
    
    public void RunGame()
    {
        // PlayMode 0 is arcade, which reads map files; any other value runs endless mode.
        if (GameData.PlayMode == 0) LoadArcadeMode();
        else LoadEndlessMode();
    }

    public void LoadArcadeMode()
    {
        // The wave label is switched on at zero scale, so it stays invisible until something
        // scales it up.
        if (!SKGameManager.Instance.TxtWave.gameObject.activeInHierarchy)
        {
            SKGameManager.Instance.TxtWave.gameObject.SetActive(true);
            SKGameManager.Instance.TxtWave.transform.localScale = Vector2.zero;
        }
        // Stops this loader's earlier LoadMap, CheckTurn and spawn coroutines before Init starts
        // fresh ones.
        StopAllCoroutines();
        Init();
        SKChickenManager.Instance.StartAttack();
        if (!GamePage.Instance.TxtLevel.gameObject.activeInHierarchy) GamePage.Instance.TxtLevel.gameObject.SetActive(true);
        GamePage.Instance.TxtLevel.text = string.Format("LEVEL {0}", GameData.CurrentMap);
        API.GaLogScene("Game level playing: " + GameData.CurrentMap);
    }

    public void LoadEndlessMode()
    {
        AchievementStatistic.TimeEndless++;
        SKGameManager.Instance.TxtWave.gameObject.SetActive(false);
        EndLessMode.Instance.StartGame();
        StartCoroutine(CheckBuyBullet());
        API.GaLogScene("Game level playing: endless mode");
    }

    private void Init()
    {
        // Clears the previous boss; idBoss returns to -1 and is set again only if the map has a
        // boss= line.
        clsBoss = null;
        idBoss = -1;
        if (!PlayerPrefs.HasKey("map")) PlayerPrefs.SetInt("map", 22);
        listInfoMap = new List<InfoMap>();
        // Waves are 1-based; LoadFullMap later sets countWave to the real number of waves.
        currentWave = countWave = 1;
        isDone = false;
        // Kills the running sway tween before starting a new one, since Move chains itself without
        // end.
        transform.DOKill();
        Move(true);
        // Parses the map and at once begins wave 1 through LoadWave.
        LoadFullMap();
        StartCoroutine(CheckBuyBullet());
    }

    public void SpawnItemPrePlay()
    {
        StartCoroutine(CheckBuyBullet());
    }

    private void Move(bool left = false)
    {
        // Tweens x to -0.2 or +0.2 over 3 s and, on completion, calls itself for the other side,
        // giving a sway that runs until DOKill is called on this transform.
        transform.DOMoveX(left ? -disMove : disMove, 3).SetEase(Ease.OutQuad).OnComplete(() => { Move(!left); });
    }

    /// <summary>
    /// Maps a grid cell to a local position: columns are centred on x = 0 and rows grow downward,
    /// all scaled by the cell size. Example with width 7 and distance 0.8: cell (0, 2) gives (-3.5,
    /// -2) × 0.8 = (-2.8, -1.6). Passing -1 for dis uses the current distance.
    /// </summary>
    internal static Vector3 GridToVector(float dx, float dy, float dis = -1)
    {
        if (dis == -1) dis = distance;
        return new Vector3(dx - width * .5f, -dy) * dis;
    }
    /// <summary>
    /// Unlike GridToVector, only y is scaled and rows grow upward; x stays in unscaled cell units.
    /// Example with width 7 and distance 0.8: cell (0, 2) gives (-3.5, 1.6).
    /// </summary>
    internal static Vector3 GridToVector2(float dx, float dy, float dis = -1)
    {
        if (dis == -1) dis = distance;
        return new Vector3(dx - width * .5f, dy * dis);
    }

    /// <summary>
    /// True on the last wave of a level with a boss, the wave that LoadMap fills with the boss
    /// instead of the grid.
    /// </summary>
    internal bool isWaveBoss()
    {
        return currentWave == countWave && idBoss != -1;
    }

    internal void CheckWave()
    {
        // Stops any earlier CheckTurn so a single watcher decides the end of the wave.
        if (check != null) StopCoroutine(check);
        check = StartCoroutine(CheckTurn());
    }

    /// <summary>
    /// Gathers live targets: chickens under this object with Health above 0, the boss if one is
    /// spawned, and meteors under the spawn parent with HP above 0.
    /// </summary>
    internal List<GameObject> GetListEnemy()
    {
        var rs = new List<GameObject>();
        var arrChicken = transform.GetComponentsInChildren<SKChicken>();
        for (var i = 0; i < arrChicken.Length; i++) if (arrChicken[i].Health > 0) rs.Add(arrChicken[i].gameObject);
        if (clsBoss) rs.Add(clsBoss.gameObject);
        var arrThienThach = GameLoad.Instance.ThienThanchSpawn.GetComponentsInChildren<SKThienThach>();
        for (var i = 0; i < arrThienThach.Length; i++) if (arrThienThach[i].HP > 0) rs.Add(arrThienThach[i].gameObject);
        return rs;
    }

    private System.Collections.IEnumerator CheckTurn()
    {
        // First waits for a spawn coroutine to set isDone, then for no chicken or meteor component
        // to remain; GetComponentInChildren without arguments skips inactive objects, so enemies
        // on inactive objects count as gone.
        yield return new WaitUntil(() => isDone);
        yield return new WaitUntil(() =>
            GetComponentInChildren<SKChicken>() == null &&
            GameLoad.Instance.ThienThanchSpawn.GetComponentInChildren<SKThienThach>() == null);
        // On the boss wave the level ends here: Win if the player is alive, GameOver if not.
        if (idBoss != -1 && currentWave == countWave)
        {
            if (!SKPlayerController.isDie) SKGameManager.Instance.ChangeState(StateGame.Win);
            else
            {
                SKGameManager.Instance.ChangeState(StateGame.GameOver);
            }
            
            yield break;
        }
        // Holds the next wave back while the game state is anything other than Play.
        yield return new WaitUntil(() => SKGameManager.stateGame == StateGame.Play);
        currentWave++;
        LoadWave();
    }

    private void LoadWave()
    {
        // Going past the last wave counts as a win; NextWave can reach this by skipping ahead.
        if (currentWave > countWave)
        {
            SKGameManager.Instance.ChangeState(StateGame.Win);
            return;
        }
        // A new wave replaces a LoadMap still in progress.
        if (run != null) StopCoroutine(run);
        run = StartCoroutine(LoadMap());
    }

    private int[] InitBonus(int total)
    {
        // Random.Range on ints excludes its upper bound, hence the +1 so that Bonus[1] itself can
        // be picked. Indices are drawn with repeats allowed, so two picks can land on the same
        // enemy. They lie in 1..total, as the spawn counter starts at 1.
        var count = Random.Range(infoMap.Bonus[0], infoMap.Bonus[1] + 1);
        // Bonus[0] and Bonus[1] are the least and most bonus carriers, and entries from index 2 on
        // are the values later passed to SetBonus. Example: bonus=1,2,5,7 gives one or two
        // carriers, each getting 5 or 7.
        var arr = new int[count];
        for (var i = 0; i < count; i++)
        {
            var index = Random.Range(1, total + 1);
            arr[i] = index;
        }

        return arr;
    }

    private System.Collections.IEnumerator LoadMap()
    {
        // The wave's settings are made global here so the grid helpers and spawn coroutines read
        // this wave's cell size and width.
        infoMap = listInfoMap[currentWave - 1];
        distance = infoMap.Distance;
        isDone = false;
        SKGameManager.Instance.SetInfoWave(infoMap.TextWave, currentWave);
        var rs = infoMap.Grid;
        var bonus = InitBonus(infoMap.Count);
        // Width changes after InitBonus but before any position is computed, since GridToVector
        // and the route builders read it.
        width = infoMap.Width;
        // A 2 s pause separates the wave info display from the spawning.
        yield return new WaitForSeconds(2);
        // On the boss wave the grid rows are not spawned; the boss takes their place.
        if (idBoss != -1 && currentWave == countWave)
        {
            isDone = false;
            LoadBoss();
            CheckWave();
            yield break;
        }

        // count numbers the cells 1, 2, 3 and so on row by row across the whole wave, matching the
        // 1..total range of the drawn bonus indices, so a cell carries a bonus when its number was
        // drawn.
        var count = 0;
        // A thienthach= line turns every cell of the wave into a meteor.
        if (infoMap.idThienThach != -1)
            for (var i = 0; i < rs.Count; i++)
            for (var j = 0; j < rs[i].Count; j++)
            {
                count++;
                StartCoroutine(LoadThienThach(rs[i][j], bonus, count));
            }
        else
        {
            // With no path= line, cells fly in on the grid routes of LoadEnemy; type 6 cells go
            // through LoadChickenSpace instead.
            if (infoMap.namePath[0] == string.Empty)
                for (var i = 0; i < rs.Count; i++)
                for (var j = 0; j < rs[i].Count; j++)
                {
                    count++;
                    if (rs[i][j].Type != 6)
                        StartCoroutine(LoadEnemy(rs[i][j], count, bonus));
                    else
                        StartCoroutine(LoadChickenSpace(rs[i][j], count, bonus));
                }
            else
            {
                for (var i = 0; i < rs.Count; i++)
                {
                    for (var j = 0; j < rs[i].Count; j++)
                    {
                        count++;
                        var i1 = rs[i][j];
                        // In path mode the enemy is spawned at once, and its bonus is reset to -1
                        // before a drawn cell number can override it.
                        var obj = GetChicken(i1.Type);
                        obj.SendMessage("SetBonus", -1, SendMessageOptions.DontRequireReceiver);
                        obj.transform.SetParent(transform);
                        if (infoMap.IsBonus)
                            for (var l = 0; l < bonus.Length; l++)
                                if (count == bonus[l])
                                {
                                    obj.SendMessage("SetBonus",
                                        infoMap.Bonus[Random.Range(2, infoMap.Bonus.Count)],
                                        SendMessageOptions.DontRequireReceiver);
                                    break;
                                }

                        obj.transform.localScale = Vector3.zero;
                        // With two path names, Arrow -1 picks the first and Arrow 1 the second;
                        // with one name every enemy of the wave follows it.
                        var path = infoMap.namePath[1] != string.Empty
                            ? infoMap.namePath[i1.Arrow == -1 ? 0 : 1]
                            : infoMap.namePath[0];
                        StartCoroutine(LoadEnemy(obj.GetComponent<SKChicken>(), path, i1, infoMap.Speed,
                            infoMap.rotation));
                    }
                }
            }
        }

        // Starts the watcher right after the cell coroutines are launched; it still waits for
        // isDone, since they spawn after their delays.
        CheckWave();
    }

    /// <summary>
    /// Type 0..8 spawns from arrThienThach[type], whose object must carry the matching ThienThach
    /// component; other values return null.
    /// </summary>
    public SKThienThach GetThienThach(int type)
    {
        switch (type)
        {
            case 0: return arrThienThach[0].GetComponent<ThienThach1>().Spawn().GetComponent<SKThienThach>();
            case 1: return arrThienThach[1].GetComponent<ThienThach2>().Spawn().GetComponent<SKThienThach>();
            case 2: return arrThienThach[2].GetComponent<ThienThach3>().Spawn().GetComponent<SKThienThach>();
            case 3: return arrThienThach[3].GetComponent<ThienThach4>().Spawn().GetComponent<SKThienThach>();
            case 4: return arrThienThach[4].GetComponent<ThienThach5>().Spawn().GetComponent<SKThienThach>();
            case 5: return arrThienThach[5].GetComponent<ThienThach6>().Spawn().GetComponent<SKThienThach>();
            case 6: return arrThienThach[6].GetComponent<ThienThach7>().Spawn().GetComponent<SKThienThach>();
            case 7: return arrThienThach[7].GetComponent<ThienThach8>().Spawn().GetComponent<SKThienThach>();
            case 8: return arrThienThach[8].GetComponent<ThienThach9>().Spawn().GetComponent<SKThienThach>();
            default: return null;
        }
    }
    /// <summary>
    /// Type 0..12 spawns from chickenPrefab[type]; type 6 is the space chicken that LoadMap routes
    /// to LoadChickenSpace. Other values return null.
    /// </summary>
    public GameObject GetChicken(int type)
    {
        switch (type)
        {
            case 0: return chickenPrefab[0].GetComponent<Chicken1>().Spawn().gameObject;
            case 1: return chickenPrefab[1].GetComponent<Chicken2>().Spawn().gameObject;
            case 2: return chickenPrefab[2].GetComponent<Chicken3>().Spawn().gameObject;
            case 3: return chickenPrefab[3].GetComponent<Chicken4>().Spawn().gameObject;
            case 4: return chickenPrefab[4].GetComponent<Chicken5>().Spawn().gameObject;
            case 5: return chickenPrefab[5].GetComponent<Chicken6>().Spawn().gameObject;
            case 6: return chickenPrefab[6].GetComponent<SpaceChicken>().Spawn().gameObject;
            case 7: return chickenPrefab[7].GetComponent<Chicken7>().Spawn().gameObject;
            case 8: return chickenPrefab[8].GetComponent<Chicken8>().Spawn().gameObject;
            case 9: return chickenPrefab[9].GetComponent<Chicken9>().Spawn().gameObject;
            case 10: return chickenPrefab[10].GetComponent<Chicken10>().Spawn().gameObject;
            case 11: return chickenPrefab[11].GetComponent<Chicken11>().Spawn().gameObject;
            case 12: return chickenPrefab[12].GetComponent<Chicken12>().Spawn().gameObject;
            default: return null;
        }
    }

    private System.Collections.IEnumerator LoadEnemy(SKChicken chicken, string path, InfoEnemy prInfo, float speed,
        bool rotation)
    {
        // Parks the enemy at (5, 5) and yields once before handing it the trimmed path name, speed
        // and rotation flag.
        path = path.Trim();
        chicken.transform.position = new Vector3(5, 5);
        yield return new WaitForSeconds(0);
        chicken.SetPath(path, prInfo, speed, rotation);
    }

    private void LoadBoss()
    {
        // Spawns the boss, names it after its prefab, drops it in at world (0, 8) and slides it to
        // local y = -5 over 3 s, sending MoveDone when it arrives.
        clsBoss = GetBoss(idBoss).GetComponent<MonoBehaviour>();
        clsBoss.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
        clsBoss.name = arrBoss[idBoss].name;
        clsBoss.transform.SetParent(transform);
        clsBoss.transform.position = new Vector3(0, 8);
        clsBoss.transform.DOLocalMoveY(-5, 3).OnComplete(() => { clsBoss.SendMessage("MoveDone", SendMessageOptions.DontRequireReceiver); });
    }

    private GameObject GetBoss(int bossId)
    {
        // Entry i of arrBoss must carry the component named in its case; case 3 uses SKBoss5 and
        // case 4 uses SKBoss6.
        switch (idBoss)
        {
            case 0: return arrBoss[idBoss].GetComponent<SKBoss1>().Spawn().gameObject;
            case 1: return arrBoss[idBoss].GetComponent<SKBoss2>().Spawn().gameObject;
            case 2: return arrBoss[idBoss].GetComponent<SKBoss3>().Spawn().gameObject;
            case 3: return arrBoss[idBoss].GetComponent<SKBoss5>().Spawn().gameObject;
            case 4: return arrBoss[idBoss].GetComponent<SKBoss6>().Spawn().gameObject;
            default: return null;
        }
    }

    private System.Collections.IEnumerator LoadChickenSpace(InfoEnemy prInfo, int count, int[] bonus)
    {
        // The enemy takes the prefab's name and is hidden at zero scale, parked at (5, 5) and
        // given bonus -1 before waiting out its cell delay.
        var obj = GetChicken(prInfo.Type);
        obj.name = arrChicken[prInfo.Type].name;
        obj.transform.localScale = Vector3.zero;
        obj.transform.SetParent(transform);
        obj.transform.position = new Vector3(5, 5);
        obj.SendMessage("SetBonus", -1, SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(prInfo.Delay);
        obj.GetComponent<SKChickenSpace>().InitChicken(prInfo);

        if (infoMap.IsBonus)
            for (var i = 0; i < bonus.Length; i++)
                if (count == bonus[i])
                {
                    obj.SendMessage("SetBonus", infoMap.Bonus[Random.Range(2, infoMap.Bonus.Count)], 
                        SendMessageOptions.DontRequireReceiver);
                    break;
                }

        // Marks the wave as having spawned so CheckTurn may start testing for a clear board.
        isDone = true;
    }

    private System.Collections.IEnumerator LoadEnemy(InfoEnemy prInfo, int count, int[] bonus)
    {
        // Route settings are read before the delay, so this enemy keeps the values of the wave
        // that launched it.
        var typeMove = infoMap.TypeSort;
        var time = infoMap.Time;
        var posStart = (Vector3) infoMap.posStart;
        yield return new WaitForSeconds(prInfo.Delay);
        Vector3[] path;
        // type= picks the route: 0 and 1 come in from posStart, 2 mirrors by column, and any other
        // value enters from the side nearest the target cell.
        switch (typeMove)
        {
            case 0: path = MovePath0(posStart, prInfo); break;
            case 1: path = MovePath1(posStart, prInfo); break;
            case 2: path = MovePath2(prInfo.dx, prInfo.dy, posStart); break;
            default: path = MoveDontSort(prInfo.dx, prInfo.dy); break;
        }

        var obj = GetChicken(prInfo.Type);
        obj.SendMessage("SetBonus", -1, SendMessageOptions.DontRequireReceiver);
        obj.transform.SetParent(transform);
        if (infoMap.IsBonus)
            for (var i = 0; i < bonus.Length; i++)
                if (count == bonus[i])
                {
                    obj.SendMessage("SetBonus", infoMap.Bonus[Random.Range(2, infoMap.Bonus.Count)], 
                        SendMessageOptions.DontRequireReceiver);
                    break;
                }

        // The enemy starts at the route's first point; the route, its InfoEnemy and the wave's
        // time= value reach its Init message in one Hashtable under the keys path, info and time.
        obj.transform.localPosition = path[0];
        var table = new System.Collections.Hashtable();
        table.Add("path", path);
        table.Add("info", prInfo);
        table.Add("time", time);
        obj.SendMessage("Init", table, SendMessageOptions.DontRequireReceiver);
        isDone = true;
    }

    private System.Collections.IEnumerator LoadThienThach(InfoEnemy prInfo, int[] bonus, int count)
    {
        yield return new WaitForSeconds(prInfo.Delay);
        // Types above 3 are replaced by a random type from 4 up to the last index of
        // arrThienThach.
        if (prInfo.Type > 3) prInfo.Type = Random.Range(4, arrThienThach.Length);
        var obj = GetThienThach(prInfo.Type);
        obj.SendMessage("SetBonus", -1, SendMessageOptions.DontRequireReceiver);
        obj.transform.SetParent(GameLoad.Instance.ThienThanchSpawn);
        if (infoMap.IsBonus)
            for (var i = 0; i < bonus.Length; i++)
                if (count == bonus[i])
                {
                    obj.SendMessage("SetBonus", infoMap.Bonus[Random.Range(2, infoMap.Bonus.Count)], 
                        SendMessageOptions.DontRequireReceiver);
                    break;
                }

        isDone = true;
        obj.transform.localScale = Vector3.one;
        // x offset: idThienThach 1 adds nothing, 2 adds +12 and any other value adds -12. Example
        // with idThienThach 2, width 7, distance 0.8 and cell (0, 3): (-3.5, 2.4) + (12, 0) =
        // (8.5, 2.4).
        obj.transform.localPosition = GridToVector2(prInfo.dx, prInfo.dy)
                                      + new Vector3(infoMap.idThienThach == 1 ? 0 : infoMap.idThienThach == 2 ? 12 : -12, 0);
        
        obj.SendMessage("Init", prInfo,
            SendMessageOptions.DontRequireReceiver);
    }

    public void NextWave()
    {
        // Skips the current wave: clears the board through RemoveAll and loads the next, which
        // ends in Win if no wave is left.
        currentWave++;
        GameLoad.Instance.RemoveAll();
        LoadWave();
    }



    private Vector3[] MoveDontSort(int dx, int dy)
    {
        var arr = new List<Vector3>();
        // Columns in the left half (dx up to width/2) enter from three cells left of column 0, the
        // rest from three cells right of the last column, then go straight to the cell. Example
        // with width 7, distance 0.8 and cell (2, 1): start (-5.2, -0.8), end (-1.2, -0.8).
        if (dx <= width / 2f)
        {
            arr.Add(GridToVector(0, dy)
                    - new Vector3(distance * 3, 0));
            arr.Add(GridToVector(dx, dy));
        }
        else
        {
            arr.Add(GridToVector(width - 1, dy) + new Vector3(distance * 3, 0));
            arr.Add(GridToVector(dx, dy));
        }

        return arr.ToArray();
    }

    private Vector3[] MovePath0(Vector3 posStart, InfoEnemy info)
    {
        var arr = new List<Vector3>();
        // posStart from the map is made relative to this swaying object, and Arrow -1 mirrors its
        // x.
        posStart -= transform.position;
        var posEnd = GridToVector(info.dx, info.dy);
        arr.Add(new Vector3(posStart.x * info.Arrow, posStart.y));
        // The route runs across to x = 3·Arrow at the start height, straight down to the target
        // row, then into the cell.
        arr.Add(new Vector3(3 * info.Arrow, posStart.y));
        arr.Add(new Vector3(3 * info.Arrow, posEnd.y));
        arr.Add(posEnd);
        return arr.ToArray();
    }

    private Vector3[] MovePath1(Vector3 posStart, InfoEnemy info)
    {
        // Arrow -1 mirrors the start across x = 0 so the same curve comes in from the other side.
        if (info.Arrow == -1)
        {
            posStart[0] = -posStart[0];
        }

        var arr = new List<Vector3>();
        var posEnd = GridToVector(info.dx, info.dy);
        // Waypoints sit at tenths of the start-to-end offset, bending around it. Example: start
        // (-4, 6) and end (0, -1.6) give disX 0.4, disY -0.76 and points (-4, 6), (-3.2, 8.28),
        // (-2, 6), (-1.2, 5.24), (-0.4, 2.96), (-0.2, 1.44), (0, -1.6).
        var disX = (posEnd.x - posStart.x) / 10;
        var disY = (posEnd.y - posStart.y) / 10;
        arr.Add(posStart);
        arr.Add(posStart + new Vector3(2 * disX, -3f * disY));
        arr.Add(posStart + new Vector3(5 * disX, 0 * disY));
        arr.Add(posStart + new Vector3(7 * disX, 1f * disY));
        arr.Add(posEnd - new Vector3(1 * disX, 6f * disY));
        arr.Add(posEnd - new Vector3(0.5f * disX, 4f * disY));
        arr.Add(posEnd);
        return arr.ToArray();
    }

    private Vector3[] MovePath2(int dx, int dy, Vector3 posStart)
    {
        // width / 2 is integer division, so with width 7 columns from 3 up start from the mirrored
        // side.
        if (dx >= width / 2) posStart[0] = -posStart[0];
        var arr = new List<Vector3>();
        var posEnd = GridToVector(dx, dy);
        var disX = (posEnd[0] - posStart[0]) / 10;
        var disY = (posEnd[1] - posStart[1]) / 10;
        arr.Add(posStart);
        arr.Add(posStart + new Vector3(2 * disX, -3 * disY));
        arr.Add(posStart + new Vector3(5 * disX, 0 * disY));
        arr.Add(posStart + new Vector3(7 * disX, 3 * disY));
        // The fifth point already reaches the target x at 6/10 of the height offset; the sixth
        // moves to 8/10 before the final point at the cell.
        arr.Add(posStart + new Vector3(10 * disX, 6 * disY));
        arr.Add(posStart + new Vector3(10 * disX, 8 * disY));
        arr.Add(posEnd);
        return arr.ToArray();
    }

    private void LoadFullMap()
    {
        // Reads Resources/Maps/Map{CurrentMap}; waves are separated by ';', and each block is
        // split into lines.
        data = Resources.Load<TextAsset>("Maps/Map" + GameData.CurrentMap);
        var text = data.text;
        listInfoMap.Clear();
        var infoMap = new InfoMap();
        var txtAll = text.Split(';');
        for (var m = 0; m < txtAll.Length; m++)
        {
            // Blocks under 2 characters, or under 4 once trimmed, are skipped.
            if (txtAll[m].Length < 2) continue;
            var rs = new List<List<InfoEnemy>>();
            var textWave = string.Empty;
            var posSafe = new List<Vector3>();
            var posUnSafe = new List<Vector3>();
            var posStart = Vector2.zero;
            var typeSort = 0;
            var loop = false;
            // Per-wave defaults, kept when a block has no line for that key.
            var listBonus = new List<int> {0, 1, 2, 3};
            var isBonus = false;
            var total = 0;
            var idThienThach = -1;
            var rotation = false;
            var distance = 0.8f;
            var time = 1f;
            var speed = 10f;
            var width = 1;
            var namePath = new string[2] {string.Empty, string.Empty};
            var arrWave = txtAll[m].Trim().Split(SPLIT_VAL, System.StringSplitOptions.RemoveEmptyEntries);
            if (txtAll[m].Trim().Length < 4) continue;
            for (var i = 0; i < arrWave.Length; i++)
            {
                // Lines starting with # are comments; the rest are key=value settings or enemy
                // rows starting with '['.
                if (arrWave[i].StartsWith("#")) continue;
                // boss= writes the static idBoss directly, so a boss line in any block turns the
                // level's last wave into the boss wave.
                if (arrWave[i].StartsWith("distance="))
                    distance = float.Parse(arrWave[i].Replace("distance=", string.Empty).Trim(), CultureInfo.InvariantCulture);
                else if (arrWave[i].StartsWith("thienthach="))
                    idThienThach = int.Parse(arrWave[i].Replace("thienthach=", string.Empty).Trim());
                else if (arrWave[i].StartsWith("boss="))
                    idBoss = int.Parse(arrWave[i].Replace("boss=", string.Empty).Trim());
                else if (arrWave[i].StartsWith("tile="))
                    textWave = arrWave[i].Replace("tile=", string.Empty).Trim();
                else if (arrWave[i].StartsWith("safe="))
                {
                    // safe= and unsafe= take [x,y][x,y]…: the first '[' is dropped, every ']'
                    // removed and the rest split on '['. Example: [1,2][3,4] gives (1, 2) and (3,
                    // 4).
                    var arrSafe = arrWave[i].Replace("safe=", string.Empty).Substring(1).Replace("]", string.Empty)
                        .Split('[');
                    posSafe.Clear();
                    for (var j = 0; j < arrSafe.Length; j++)
                        posSafe.Add(new Vector3(float.Parse(arrSafe[j].Split(',')[0], CultureInfo.InvariantCulture),
                            float.Parse(arrSafe[j].Split(',')[1], CultureInfo.InvariantCulture)));
                }
                else if (arrWave[i].StartsWith("unsafe="))
                {
                    var arrSafe = arrWave[i].Replace("unsafe=", string.Empty).Substring(1).Replace("]", string.Empty)
                        .Split('[');
                    posUnSafe.Clear();
                    for (var j = 0; j < arrSafe.Length; j++)
                        posUnSafe.Add(new Vector3(float.Parse(arrSafe[j].Split(',')[0], CultureInfo.InvariantCulture),
                            float.Parse(arrSafe[j].Split(',')[1], CultureInfo.InvariantCulture)));
                }
                else if (arrWave[i].StartsWith("bonus="))
                {
                    // A bonus= line replaces the defaults and turns bonuses on; its first two
                    // numbers are the carrier count range.
                    listBonus.Clear();
                    isBonus = true;
                    var arrBonus = arrWave[i].Replace("bonus=", string.Empty).Trim().Split(',');
                    for (var j = 0; j < arrBonus.Length; j++) listBonus.Add(int.Parse(arrBonus[j]));
                }
                else if (arrWave[i].StartsWith("time="))
                    time = float.Parse(arrWave[i].Replace("time=", string.Empty).Trim(), CultureInfo.InvariantCulture);
                else if (arrWave[i].StartsWith("speed="))
                    speed = float.Parse(arrWave[i].Replace("speed=", string.Empty).Trim(), CultureInfo.InvariantCulture);
                else if (arrWave[i].StartsWith("rotation="))
                    rotation = arrWave[i].Replace("rotation=", string.Empty).Trim() == "true";
                else if (arrWave[i].StartsWith("start="))
                {
                    // start= is x,y, stored as the posStart used by route types 0 to 2.
                    var start = arrWave[i].Replace("start=", string.Empty).Trim().Split(',');
                    posStart = new Vector2(float.Parse(start[0], CultureInfo.InvariantCulture), float.Parse(start[1], CultureInfo.InvariantCulture));
                }
                else if (arrWave[i].StartsWith("type="))
                    typeSort = int.Parse(arrWave[i].Replace("type=", string.Empty).Trim());
                else if (arrWave[i].StartsWith("loop=")) loop = true;
                else if (arrWave[i].StartsWith("path="))
                {
                    // path= takes one name or two split by a comma; one name leaves the second
                    // empty, which LoadMap reads as a single shared path.
                    var str = arrWave[i].Replace("path=", string.Empty).Trim();
                    if (str.Contains(",")) namePath = str.Split(',');
                    else namePath = new string[2] {str, string.Empty};
                }
                else if (arrWave[i].Trim().StartsWith("["))
                {
                    var listInfoEnemy = new List<InfoEnemy>();
                    // An enemy row is [type,health,dx,dy,delay,speed,arrow] repeated; arrow 1
                    // stays 1 and any other number becomes -1. Example:
                    // [0,3,1,0,0.5,2,1][1,3,2,0,0.5,2,0] gives two enemies, the second with Arrow
                    // -1.
                    var listEnemy = arrWave[i].Trim().Substring(1).Replace("]", string.Empty).Split('[');
                    total += listEnemy.Length;
                    for (var j = 0; j < listEnemy.Length; j++)
                    {
                        var info = new InfoEnemy();
                        var arrInfo = listEnemy[j].Split(',');
                        info.Type = int.Parse(arrInfo[0]);
                        info.Health = int.Parse(arrInfo[1]);
                        info.dx = int.Parse(arrInfo[2]);
                        // Wave width tracks the largest dx seen, starting at 1, rather than
                        // counting columns.
                        if (width < info.dx) width = info.dx;
                        info.dy = int.Parse(arrInfo[3]);
                        info.Delay = float.Parse(arrInfo[4], CultureInfo.InvariantCulture);
                        info.Speed = float.Parse(arrInfo[5], CultureInfo.InvariantCulture);
                        info.Arrow = int.Parse(arrInfo[6]) == 1 ? 1 : -1;
                        listInfoEnemy.Add(info);
                    }

                    rs.Add(listInfoEnemy);
                }
            }

            infoMap.Width = width;
            infoMap.Loop = loop;
            infoMap.idThienThach = idThienThach;
            infoMap.posSafe = posSafe.ToArray();
            infoMap.posUnSafe = posUnSafe.ToArray();
            infoMap.IsBonus = isBonus;
            infoMap.rotation = rotation;
            infoMap.TextWave = textWave;
            infoMap.TypeSort = typeSort;
            infoMap.Time = time;
            infoMap.Speed = speed;
            infoMap.Bonus = listBonus;
            infoMap.posStart = posStart;
            infoMap.Grid = rs;
            // Count is the enemy total over all rows, the range InitBonus draws from.
            infoMap.Count = total;
            infoMap.namePath = namePath;
            infoMap.Distance = distance;
            listInfoMap.Add(infoMap);
        }

        // Once every block is parsed, wave 1 starts.
        countWave = listInfoMap.Count;
        LoadWave();
    }

    public void StopAll()
    {
        // Stops every coroutine on this loader, including pending spawns and the wave watcher;
        // DOTween tweens such as the sway keep running.
        StopAllCoroutines();
    }
}
