/*
 * Play-through tests start rounds on chosen maps and check boss fights, meteors, pickups, the
 * rocket, death and continue, endless mode, bullet fans and bonus bullets, mostly by sampling live
 * game state. Begin stores the map, loads GamePlay and waits for the Play state. Fight acts as a
 * pilot: on each quarter-second pass it steers toward the nearest enemy in x, or under a falling
 * pickup when items is set, until the given condition holds. Spawned counts live objects in the
 * static SpawnedObjects lists of the GamePool types, and it measures coins, bullets and rockets.
 * Several tests set GameData or PlayerPrefs values before Begin, because the round reads them from
 * the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Object;
using SG = SKEnumDefineGame.StateGame;

public class PlayTests : World
{
    /// <summary>
    /// Indexed by the theory's boss number, not by the class suffix: boss 3 is SKBoss5 and boss 4
    /// is SKBoss6.
    /// </summary>
    static readonly Type[] Bosses = { typeof(SKBoss1), typeof(SKBoss2), typeof(SKBoss3), typeof(SKBoss5), typeof(SKBoss6) };

    void Begin(int map)
    {
        PlayerPrefs.SetInt("map", map);
        Load("GamePlay");
        Do("click ButtonStart", "wait 1.5", "down 0 -3");
        // The steps go on only once the state has become Play, within 5 s.
        Assert.True(WaitFor(() => State == SG.Play, 5));
    }

    // Hunt, with the condition checked every frame; with items, first under the lowest pickup falling above the ship.
    bool Fight(Func<bool> done, float seconds, bool items = false)
    {
        // t advances 0.25 per pass to match the 0.25 s WaitFor at the end, and false is returned
        // when seconds run out without the condition holding.
        for (float t = 0; t < seconds; t += 0.25f)
        {
            // A shown ButtonContinue means the round is waiting for a continue choice; its click
            // step lets the pilot carry on steering.
            if (Obj("ButtonContinue") != null) Do("click ButtonContinue", "up", "down 0 -3");
            var ship = SKPlayerController.Instance.transform.position;
            // Only item types strictly between Egg and Shit in TypeItem order, and above the ship,
            // are chased; the lowest of these is the one that arrives first.
            var item = items ? FindObjectsOfType<SKItem>().Where(i => i.typeItem > TypeItem.Egg && i.typeItem < TypeItem.Shit
                && i.transform.position.y > ship.y).OrderBy(i => i.transform.position.y).FirstOrDefault() : null;
            // Without such an item, the target is the enemy with the smallest horizontal distance
            // from the ship.
            var e = item ? item.gameObject : SKLoadMap.Instance.GetListEnemy().OrderBy(o => Mathf.Abs(o.transform.position.x - ship.x)).FirstOrDefault();
            // The ship keeps y -3 and only its x follows the target; Invariant keeps a decimal
            // point in the x value whatever the current culture.
            if (e != null) Do(FormattableString.Invariant($"move {e.transform.position.x} -3"));
            if (WaitFor(done, 0.25f)) return true;
        }
        return false;
    }

    /// <summary>
    /// The constraint copies GamePool's self-referencing form, so any pooled type can be counted
    /// through its static spawned list.
    /// </summary>
    static int Spawned<T>() where T : GamePool<T> => GamePool<T>.SpawnedObjects.Count;

    /// <summary>
    /// Maps 5, 10, 15, 20 and 25 are paired with bosses 0 to 4, found as objects named Boss0 to
    /// Boss4.
    /// </summary>
    [Theory]
    [InlineData(5, 0)] [InlineData(10, 1)] [InlineData(15, 2)] [InlineData(20, 3)] [InlineData(25, 4)]
    public void BossWaveSpawnsTheBossThatFightsDiesWithLootAndEndsTheLevel(int map, int boss)
    {
        Begin(map);
        GameObject b = null;
        Assert.True(Hunt(() => (b = Obj("Boss" + boss)) != null, 120));
        Assert.NotNull(b.GetComponent(Bosses[boss]));
        // The boss must appear in the last wave, where currentWave equals countWave.
        Assert.Equal(SKLoadMap.countWave, SKLoadMap.currentWave);
        // dynamic lets Health and MaxHealth be read from any of the five boss classes.
        dynamic c = b.GetComponent(Bosses[boss]);
        var anim = b.GetComponentInChildren<SkeletonAnimation>();
        var xs = new List<float>();
        int eggs = 0, flashes = 0, bonus = 0, loot = 0, score = 0;
        int again = -1;
        // Bonus bullets already spawned before the fight go into bonusSeen first, so only ones
        // that appear during the fight raise bonus.
        var bonusSeen = new HashSet<bonusbullet>(GamePool<bonusbullet>.SpawnedObjects);
        Assert.True(Fight(() =>
        {
            // While the boss is alive, the condition records its x positions, the most UbhBullet
            // objects seen at once and the fire animations after the first damage. It also records
            // coins and score, the baselines for the death checks.
            if (c.Health > 0)
            {
                xs.Add(b.transform.position.x);
                eggs = Math.Max(eggs, FindObjectsOfType<UbhBullet>().Length);
                if (c.Health < c.MaxHealth && anim.AnimationName.EndsWith("-fire")) flashes++;
                foreach (var x in GamePool<bonusbullet>.SpawnedObjects) if (bonusSeen.Add(x)) bonus++;
                loot = Spawned<CoinGold>() + Spawned<CoinSilver>();
                score = GameData.Score;
            }
            else if (again < 0)
            {
                // a second bullet of the killing step drops nothing more
                again = Spawned<CoinGold>() + Spawned<CoinSilver>();
                // again first holds the coin count; after one extra OnHit of 1 damage it becomes
                // the difference, which must be 0.
                b.SendMessage("OnHit", 1f);
                again = Spawned<CoinGold>() + Spawned<CoinSilver>() - again;
            }
            return State == SG.Win;
        }, 240), $"hp {c.Health} state {State}");
        Assert.True(xs.Max() - xs.Min() > 1, "moves");
        Assert.True(eggs > 0, "fires");
        Assert.True(flashes > 0, "flashes");
        // Only bosses 0, 1 and 3 are required to release bonus bullets.
        if (boss != 2 && boss != 4) Assert.True(bonus > 0, "bonus bullets at its health stages");
        Assert.Equal(0, again);
        Assert.True(WaitFor(() => !b.activeSelf, 3), "recycled");
        // One death: its loot and the boss score (all but boss 0 add one) come once; caught drumsticks add 5 each.
        Assert.InRange(Spawned<CoinGold>() + Spawned<CoinSilver>() - loot, 21, 100);
        // Boss 0 has no BossScore, so its lower bound is 0. The 500 upper margin leaves room for
        // up to 100 drumsticks at 5 each.
        var bossScore = boss == 0 ? 0 : b.GetComponent<BossScore>().Score;
        Assert.InRange(GameData.Score - score, bossScore, bossScore + 500);
        Assert.True(WaitFor(() => Obj("PanelWin") != null, 10));
    }

    // Replayed, the boss comes back from its pool (Start does not run again) and still moves and fires.
    [Fact]
    public void ReplayedBossMapBringsBackAMovingFiringBoss()
    {
        // Map 5 is won once and then replayed, so the second Boss0 is the pooled one.
        Begin(5);
        Assert.True(Hunt(() => State == SG.Win, 240));
        Assert.True(WaitFor(() => Obj("btnReplay") != null, 12));
        Do("wait 1.5", "click btnReplay", "wait 1", "click ButtonStart", "wait 1.5", "down 0 -3");
        GameObject b = null;
        Assert.True(Hunt(() => (b = Obj("Boss0")) != null, 120));
        // A condition that never holds just pilots for 3 s.
        Fight(() => false, 3); // its entry
        var ps = new List<Vector3>();
        int eggs = 0;
        // Local positions and bullet counts are sampled until more than 900 samples or 20 s. Any
        // sample over 1 unit from the first one counts as movement.
        Fight(() => { ps.Add(b.transform.localPosition); eggs = Math.Max(eggs, FindObjectsOfType<UbhBullet>().Length); return ps.Count > 900; }, 20);
        Assert.True(ps.Max(p => Vector3.Distance(p, ps[0])) > 1 && eggs > 0);
    }

    [Fact]
    public void MeteorsFallTakeHitsScoreOrScatterCoinsAndLeaveAtTheBottom()
    {
        // On map 12 the first meteors appear under GameLoad's ThienThanchSpawn.
        Begin(12);
        var spawn = GameLoad.Instance.ThienThanchSpawn;
        Do("move -3 -3");
        SKThienThach first = null;
        Assert.True(WaitFor(() => (first = spawn.GetComponentInChildren<SKThienThach>()) != null, 6));
        var y = first.transform.position.y;
        Wait(0.2f);
        Assert.True(first.transform.position.y < y, "falls");
        Assert.True(WaitFor(() => first.HP < 3, 2), "takes hits");
        Assert.True(WaitFor(() => GameData.Score == 4, 2), "type 1 scores 1 + 3");
        Do("move 0 -3");
        Assert.True(WaitFor(() => Spawned<CoinGold>() + Spawned<CoinSilver>() >= 10, 3), "the gift box scatters coins");
        var gone = new HashSet<SKThienThach>();
        Assert.True(WaitFor(() =>
        {
            // A meteor counts as gone once it is at y -7 or below with its effExplode inactive, so
            // it left at the bottom rather than exploding.
            foreach (var m in spawn.GetComponentsInChildren<SKThienThach>())
                if (m.transform.position.y <= -7 && !m.effExplode.gameObject.activeSelf) gone.Add(m);
            return SKLoadMap.currentWave == 2;
        }, 12), "the wave ends when all are gone");
        Assert.True(gone.Count >= 2, "left at the bottom");
        // The score is still 4: meteors leaving at the bottom add nothing.
        Assert.Equal(4, GameData.Score);
    }

    [Fact]
    public void PickupsPayScoreFillTheMeterAndUpgradeTheGun()
    {
        Begin(12);
        var pl = SKPlayerController.Instance;
        // A BonusBullet and an endless Hamberger are placed 2 and 3 units above the ship, so there
        // are pickups to chase from the start.
        SKChickenManager.Instance.InstanceItem(TypeItem.BonusBullet).Init(pl.transform.position + Vector3.up * 2, 4);
        SKChickenManager.Instance.InstanceItem(TypeItem.Hamberger).EndlessInit(pl.transform.position + Vector3.up * 3, 3);
        int meter = 0, score = 0;
        bool meat = false, wide = false;
        Assert.True(Fight(() =>
        {
            var gm = SKGameManager.Instance;
            // meat is set when DuiGa rose since the last check while the score rose by at least 5.
            if (gm.DuiGa > meter && GameData.Score >= score + 5) meat = true;
            meter = gm.DuiGa;
            score = GameData.Score;
            // wide stays true once the max-bullet flag and a spread of 5 were seen together.
            wide |= pl.isMaxBullet && SKBulletManager.Instance.CurrNumBullet == 5;
            return State == SG.Win;
        }, 150, true));
        // Coins are expected to come in steps of 5.
        Assert.True(GameData.Coin > 0 && GameData.Coin % 5 == 0, "coins");
        Assert.True(meat, "meat scores and fills the meter");
        Assert.True(wide, "the widest spread");
        // The max-bullet state must end within 6 s after the win.
        Assert.True(WaitFor(() => !pl.isMaxBullet, 6));
    }

    [Fact]
    public void RocketFliesToTheCentreHitsEveryEnemyOnScreenAndClearsEggs()
    {
        // Boost3 1 before the round is expected to become one rocket, with Boost3 back at 0.
        GameData.Boost3 = 1;
        Begin(8);
        var map = SKLoadMap.Instance;
        SKChicken[] live = null;
        // At least four chickens that are done and still alive are taken; these are the ones the
        // rocket must bring to 0 health.
        Assert.True(WaitFor(() => (live = map.GetComponentsInChildren<SKChicken>().Where(c => c.isDone && c.Health > 0).ToArray()).Length >= 4, 15));
        Assert.Equal(1, GameData.Rocket);
        Assert.Equal(0, GameData.Boost3);
        // A Trung item at (2, 3) must also be removed by the rocket.
        var egg = SKChickenManager.Instance.GetItem(TypeItem.Trung);
        egg.Init(new Vector3(2, 3));
        Do("up");
        var btn = Obj("btnRocket").GetComponent<Button>();
        Assert.True(btn.interactable);
        Do("click btnRocket");
        Assert.Equal(0, GameData.Rocket);
        Assert.False(btn.interactable);
        // Exactly one SKRocket is expected; it reaches the world origin within 2 s, and 0.1 s
        // later every recorded chicken has 0 health.
        var rocket = GamePool<SKRocket>.SpawnedObjects.Single();
        Assert.True(WaitFor(() => rocket.transform.position == Vector3.zero, 2), "flies to the centre");
        Wait(0.1f);
        Assert.All(live, c => Assert.Equal(0, c.Health));
        Assert.False(egg.gameObject.activeSelf, "eggs cleared");
    }

    [Fact]
    public void DeathOffersContinueThenGiveUpCountsTheScoreUpAndAgainReloads()
    {
        Begin(13);
        var pl = SKPlayerController.Instance;
        Assert.True(Fight(() => SKPlayerController.isDie, 90), "a hit kills the ship");
        Assert.Equal(SG.GameOver, State);
        Assert.True(WaitFor(() => Obj("ButtonContinue") != null, 3));
        // Time is stopped while the continue choice is shown.
        Assert.Equal(0, Time.timeScale);
        Do("up", "click ButtonContinue");
        Assert.Equal(SG.Play, State);
        Assert.False(SKPlayerController.isDie);
        // Continuing puts the ship back at DefaultPosition with goSafe active.
        Assert.Equal(pl.DefaultPosition, pl.transform.position);
        Assert.True(pl.goSafe.activeSelf, "revived under the shield");
        Do("down 0 -3");
        // Play goes on until the shield is off and more than 20 points are scored, so the later
        // count-up has several values to pass through.
        Assert.True(Fight(() => !pl.goSafe.activeSelf && GameData.Score > 20, 30));
        // A Trung item placed on the ship must kill it within 0.2 s once the shield is gone.
        SKChickenManager.Instance.GetItem(TypeItem.Trung).Init(pl.transform.position);
        Assert.True(WaitFor(() => SKPlayerController.isDie, 0.2f), "an egg kills it");
        Assert.True(WaitFor(() => Obj("ButtonGiveUp") != null, 3));
        Do("click ButtonGiveUp");
        Assert.True(WaitFor(() => Obj("PanelGameOver") != null, 1));
        var over = Obj("PanelGameOver").GetComponentsInChildren<Text>(true);
        var txt = over.First(t => t.name == "txtScore");
        var shown = new List<string>();
        // Each new txtScore value is recorded until it equals the final score and btnAgain exists.
        // A recorded value between 0 and the score shows that the total was counted up.
        Assert.True(WaitFor(() =>
        {
            if (shown.LastOrDefault() != txt.text) shown.Add(txt.text);
            return Obj("btnAgain") != null && txt.text == GameData.Score.ToString();
        }, 5));
        Assert.Contains(shown, s => int.TryParse(s, out var n) && n > 0 && n < GameData.Score); // counted up
        Assert.Equal(SKGameManager.Instance.txtTime.text, over.First(t => t.name == "txtTime").text);
        Do("click btnAgain", "wait 0.5");
        Assert.NotNull(Obj("ButtonStart"));
        Assert.Null(Obj("PanelGameOver"));
    }

    // A score of 14 or less ends the count-up before its third tick; time and best are filled all the same.
    [Fact]
    public void GameOverPanelFillsTimeAndBestOnAShortCount()
    {
        // A best of 80 under highScore13 is written before map 13 starts and is expected back in
        // txtHighScore.
        PlayerPrefs.SetInt("highScore13", 80);
        Begin(13);
        GameData.Score = 10;
        GameData.Coin = 5;
        // total is read before the state change, so the later check can confirm that the 5 coins
        // were banked exactly once.
        var total = GameData.TotalCoin;
        SKGameManager.Instance.ChangeState(SG.GameOver);
        var over = GamePage.Instance.Popup.PanelGameOver;
        Assert.True(WaitFor(() => Obj("btnAgain") != null && over.txtScore.text == "10", 3));
        Assert.Equal(("80", SKGameManager.Instance.txtTime.text), (over.txtHighScore.text, over.txtTime.text));
        // a win after the game is over changes nothing: no win panel, the coins banked once
        SKGameManager.Instance.ChangeState(SG.Win);
        // Seven seconds give a win panel or a second banking time to appear; neither must happen.
        Wait(7);
        Assert.Equal((SG.GameOver, total + 5), (State, GameData.TotalCoin));
        Assert.Null(Obj("PanelWin"));
    }

    [Fact]
    public void EndlessRoundShowsTheHighScoreAndSpawnsStrongerChickensUntilTheShipDies()
    {
        // EHighScore 50 is set before the menu loads, so the endless round's label must read
        // HI-SCORE: 50.
        GameData.EHighScore = 50;
        Load("Menu");
        Do("click BtnEndless", "click ButtonStart", "wait 1.5");
        Assert.Null(Obj("BtnEndless")); // HomePage gives way to the round
        // The pause menu's btnAgain restarts the endless round; the high-score label is read after
        // that.
        Do("click btnPause", "click btnAgain", "wait 0.5");
        Assert.Equal("HI-SCORE: 50", Obj("TxtHighScore").GetComponent<Text>().text);
        Do("click ButtonStart", "wait 1.5", "down 0 -3");
        Assert.True(WaitFor(() => State == SG.Play, 5));
        var map = SKLoadMap.Instance;
        var seen = new HashSet<SKChicken>();
        var extra = new List<(float t, float hp)>();
        Assert.True(Fight(() =>
        {
            var now = map.GetComponentsInChildren<SKChicken>();
            // Each chicken seen for the first time records the play time and its Health over
            // EndlessHP. IntersectWith drops chickens that are no longer children, so a pooled
            // chicken is counted again when it returns.
            foreach (var c in now) if (seen.Add(c)) extra.Add((GameData.TimePlay, c.Health - c.EndlessHP));
            seen.IntersectWith(now);
            return GameData.TimePlay > 40;
        }, 120));
        Assert.True(extra.Count > 17, "keep coming: " + extra.Count);
        // The extra health must be the integer part of play time times 0.05, for example 0 at 19 s
        // and 1 at 20 s; a round over 40 s must show at least one chicken with 1 or more.
        Assert.All(extra, e => Assert.Equal((int)(e.t * 0.05f), e.hp));
        Assert.Contains(extra, e => e.hp >= 1);
        Assert.True(Hunt(() => SKPlayerController.isDie, 120));
        Assert.True(WaitFor(() => Obj("ButtonGiveUp") != null, 3));
        Do("click ButtonGiveUp", "wait 1.5");
        Assert.Equal(SG.GameOver, State);
        // EHighScore must end as the larger of 50 and the final score.
        Assert.Equal(Math.Max(50, GameData.Score), GameData.EHighScore);
        Assert.True(WaitFor(() => Obj("btnHome") != null, 5));
        Do("click btnHome", "wait 0.5");
        Assert.NotNull(Obj("BtnEndless"));
    }

    /// <summary>
    /// Fires one volley through InitBullet and returns how many SKBullet objects it added to the
    /// spawned list.
    /// </summary>
    int Volley()
    {
        var n = Spawned<SKBullet>();
        SKBulletManager.Instance.InitBullet();
        return Spawned<SKBullet>() - n;
    }

    [Fact]
    public void BulletFansWidenWithTheLevelUpToFiveAndDamageFollowsIt()
    {
        Load("GamePlay");
        var bm = SKBulletManager.Instance;
        var pl = SKPlayerController.Instance;
        // Bullets per volley for levels 1 to 5 of bullet types 0, 1 and 2. Levels above 5 use the
        // level-5 entry, and isMaxBullet at level 1 also gives the level-5 count.
        int[][] fans = { new[] { 1, 3, 5, 7, 9 }, new[] { 1, 2, 3, 5, 7 }, new[] { 1, 2, 3, 5, 7 } };
        for (int id = 0; id < 3; id++)
        {
            pl.SetBulletType(id);
            for (int lv = 1; lv <= 6; lv++)
            {
                pl.LevelBullet = lv;
                Assert.Equal(fans[id][Math.Min(lv, 5) - 1], Volley());
            }
            pl.LevelBullet = 1;
            pl.isMaxBullet = true;
            Assert.Equal(fans[id][4], Volley());
            pl.isMaxBullet = false;
            // the widest volley's tilt is not carried into the next one
            Volley();
            // A quaternion x of 0 means no tilt about the x axis.
            Assert.Equal(0f, GamePool<SKBullet>.SpawnedObjects.Last().transform.rotation.x);
        }
        Assert.Equal(new[] { 0.8f, 1f, 1.4f, 0.4f }, new[] { bm.GetDamFollowLevelDam(0, 1), bm.GetDamFollowLevelDam(0, 3), bm.GetDamFollowLevelDam(1, 5), bm.GetDamFollowLevelDam(2, 2) });
        // Craft 0's fan: centre bullet at the full level bonus, each outer pair one level less, 5 degrees apart.
        pl.SetBulletType(0);
        // With BulletLevel 3 for type 0, DamBullet is 1 and PercentBonus 0.2. The fan then carries
        // 1 + 3·0.2 = 1.6 in the centre, 1.4 for the inner pair and 1.2 for the outer pair.
        GameData.BulletInfors[0].BulletLevel = 3;
        pl.LevelBullet = 3;
        Assert.Equal(1f, bm.DamBullet, 3);
        Assert.Equal(0.2f, bm.PercentBonus, 3);
        Volley();
        // Each euler z is folded into -180..180 and rounded, so 355 reads as -5. Damage is rounded
        // to two places.
        var fan = GamePool<SKBullet>.SpawnedObjects.TakeLast(5).Select(b => (Mathf.Round((b.transform.eulerAngles.z + 180) % 360 - 180), (float)Math.Round(b._damage, 2)));
        Assert.Equal(new[] { (0f, 1.6f), (5f, 1.4f), (-5f, 1.4f), (10f, 1.2f), (-10f, 1.2f) }, fan);
        Assert.All(GamePool<SKBullet>.SpawnedObjects.TakeLast(5), b => Assert.Equal(0f, b.transform.rotation.x));
        // BulletLevel lives in shared GameData and is put back to 1.
        GameData.BulletInfors[0].BulletLevel = 1;
    }

    [Fact]
    public void BonusBulletIdsUpgradeChangeTypeOrWidenForFiveSeconds()
    {
        Load("GamePlay");
        var pl = SKPlayerController.Instance;
        pl.SetBulletType(0);
        pl.LevelBullet = 1;
        // From level 1 with type 0, ids 3 and 0 are expected to leave Id at 0 with level 3 and
        // NumBullet 3.
        pl.SetBullet(3);
        pl.SetBullet(0);
        Assert.Equal((0, 3, 3), (SKPlayerController.Id, pl.LevelBullet, SKBulletManager.Instance.NumBullet));
        // Id 2 changes the type but keeps level 3, and the bullet speed becomes _speedBullet[2].
        pl.SetBullet(2);
        Assert.Equal((2, 3), (SKPlayerController.Id, pl.LevelBullet));
        Assert.Equal(pl._speedBullet[2], SKBulletManager.Instance.BulletSpeed);
        // Id 4 starts the widest spread; a second one at 3 s keeps it on at 7.9 s and it ends by
        // 8.1 s, so the 5 s are counted from the second pickup.
        pl.SetBullet(4);
        Wait(3);
        pl.SetBullet(4);
        Wait(4.9f);
        Assert.True(pl.isMaxBullet, "a second pickup restarts the 5 s");
        Wait(0.2f);
        Assert.False(pl.isMaxBullet);
        Assert.Equal((2, 3), (SKPlayerController.Id, pl.LevelBullet));
    }

    /// <summary>
    /// Places an item of the given type on the ship, passes id to Init and waits 0.05 s so it can
    /// be collected.
    /// </summary>
    SKItem Drop(TypeItem type, int id = -1)
    {
        var item = SKChickenManager.Instance.GetItem(type);
        item.Init(SKPlayerController.Instance.transform.position, id);
        Wait(0.05f);
        return item;
    }

    // The meter gives one rocket at 25 and carries the rest; under the shield a coin is lost; dead, nothing is caught.
    [Fact]
    public void EveryTwentyFiveMeatGiveARocketAndTheShieldOrDeathStopPickups()
    {
        Load("GamePlay");
        var gm = SKGameManager.Instance;
        var pl = SKPlayerController.Instance;
        pl.LevelBullet = 1;
        // 18 plus one Hamberger reaches 25, giving a rocket and resetting DuiGa to 0, so a
        // Hamberger adds 7 here; from 23 it reaches 30, giving a rocket and carrying 5.
        gm.DuiGa = 18;
        Assert.False(Drop(TypeItem.Hamberger).gameObject.activeSelf, "collected items go back to the pool");
        Assert.Equal((1, 0), (GameData.Rocket, gm.DuiGa));
        gm.DuiGa = 23;
        Drop(TypeItem.Hamberger);
        Assert.Equal((2, 5), (GameData.Rocket, gm.DuiGa));
        // Under the shield a coin is lost, a bonus bullet still counts.
        pl.goSafe.SetActive(true);
        // Gold under goSafe leaves Coin at 0, while BonusBullet id 3 raises the level from 1 to 2.
        Drop(TypeItem.Gold);
        Drop(TypeItem.BonusBullet, 3);
        Assert.Equal((0, 2), (GameData.Coin, pl.LevelBullet));
        pl.goSafe.SetActive(false);
        // With isDie set, the Gold item stays active, uncollected.
        SKPlayerController.isDie = true;
        Assert.True(Drop(TypeItem.Gold).gameObject.activeSelf, "a dead ship collects nothing");
        Assert.Equal(0, GameData.Coin);
        SKPlayerController.isDie = false;
        Drop(TypeItem.Trung);
        Assert.True(SKPlayerController.isDie, "an egg kills");
        // A chicken's diagonal shot flies along its diagonal, turned the same way wherever it starts.
        var shots = new[] { new Vector3(-2, 3), new Vector3(1, 0) }.Select(p =>
        {
            var s = SKChickenManager.Instance.GetItem(TypeItem.BulletChicken9);
            s.Init(p, 0);
            return (s, p);
        }).ToList();
        Wait(0.5f);
        // After 0.5 s each shot must be about 2 units along normalized (1, -2) from its start,
        // which is about 4 units per second.
        Assert.All(shots, x => Assert.True(Vector3.Distance(x.p + new Vector3(1, -2).normalized * 2, x.s.transform.position) < 0.1f));
        Assert.Equal(shots[0].s.transform.eulerAngles.z, shots[1].s.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void BonusCarriersComeFromTheWaveBonusLineAndDropTheirBullet()
    {
        // Map 6: wave 2 says bonus=1,2,0,1,2 (one or two carriers of bullet 0, 1 or 2); wave 1 has none.
        Begin(6);
        var carriers = new HashSet<(int wave, SKChicken c, int id)>();
        var drops = new HashSet<int>();
        Assert.True(Fight(() =>
        {
            foreach (var k in SKLoadMap.Instance.GetComponentsInChildren<SKChicken>())
                if (k.idBonus != -1) carriers.Add((SKLoadMap.currentWave, k, k.idBonus));
            // The SKItem id of each spawned bonus bullet is collected, so the dropped ids can be
            // compared with the carriers' ids.
            foreach (var b in GamePool<bonusbullet>.SpawnedObjects) drops.Add(b.GetComponent<SKItem>().id);
            return State == SG.Win;
        }, 120));
        Assert.InRange(carriers.Count, 1, 2);
        Assert.All(carriers, k => Assert.True(k.wave == 2 && k.id >= 0 && k.id <= 2));
        Assert.Equal(carriers.Select(k => k.id).Distinct().OrderBy(i => i), drops.OrderBy(i => i));

        var init = typeof(SKLoadMap).GetMethod("InitBonus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // InitBonus is called by reflection with Bonus 2, 4, 3 and argument 6. Over 200 draws the
        // array lengths must be exactly 2, 3 and 4, and the values must cover 1 to 6.
        SKLoadMap.infoMap = new InfoMap { Bonus = new List<int> { 2, 4, 3 } };
        var picks = Enumerable.Range(0, 200).Select(_ => (int[])init.Invoke(SKLoadMap.Instance, new object[] { 6 })).ToList();
        Assert.Equal(new[] { 2, 3, 4 }, picks.Select(a => a.Length).Distinct().OrderBy(n => n));
        Assert.Equal(Enumerable.Range(1, 6), picks.SelectMany(a => a).Distinct().OrderBy(n => n));

        // InstanceItem with two types picks among them; 60 draws must produce both.
        var kinds = Enumerable.Range(0, 60).Select(_ => SKChickenManager.Instance.InstanceItem(TypeItem.Gold, TypeItem.Hamberger).typeItem).Distinct();
        Assert.Equal(new[] { TypeItem.Gold, TypeItem.Hamberger }, kinds.OrderBy(k => k));

        // Hits on a chicken outside the camera's field are ignored.
        var c = SKLoadMap.Instance.GetChicken(0).GetComponent<SKChicken>();
        // Of the three positions only (3.6, 6.4) lies inside, so Health goes from 5 to 4; x 3.7
        // and y 6.5 fall outside.
        c.Health = 5;
        c.transform.position = new Vector3(3.7f, 0);
        c.SendMessage("OnHit", 1f);
        c.transform.position = new Vector3(0, 6.5f);
        c.SendMessage("OnHit", 1f);
        c.transform.position = new Vector3(3.6f, 6.4f);
        c.SendMessage("OnHit", 1f);
        Assert.Equal(4, c.Health);
    }
}
