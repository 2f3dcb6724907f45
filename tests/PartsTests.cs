/*
 * Scene-level tests load the Menu, GamePlay, Shop and Test scenes through the World base class and
 * check the tutorial, sound pooling, score milestones, page fades and tabs, popups, the coin shop,
 * effect reuse, ship dragging, CSV reading, Spine timelines, map-file parsing and object pools
 * after a replay. Most tests write PlayerPrefs keys such as map, sound, music, coin and buycoin
 * before loading a scene. Some tests also read those keys back afterwards to see what the game
 * stored. StartRound and Begin hold the round-starting sequence that the map tests share. Waves
 * reads SKLoadMap's private wave list by reflection so parsed waves can be inspected directly. The
 * tests that write files delete them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PartsTests : World
{
    /// <summary>
    /// Takes the sprite shown by a button's Image component; the tab checks compare it with
    /// PageManager's ImgTabOn and ImgTabOff.
    /// </summary>
    static Sprite Img(Button b) => b.GetComponent<Image>().sprite;

    /// <summary>
    /// Stores the map number before Load, so the GamePlay scene that loads next starts with that
    /// map, then runs the shared start sequence.
    /// </summary>
    void StartRound(int map)
    {
        PlayerPrefs.SetInt("map", map);
        Load("GamePlay");
        Begin();
    }

    // Start, the press that begins the round, then LoadFullMap has run.
    void Begin()
    {
        Do("click ButtonStart", "wait 1.5", "down 0 -3");
        // A non-null wave list is the sign that the map has been read; Log is the failure message,
        // so a timeout reports what the scene logged.
        Assert.True(WaitFor(() => Waves() != null, 6), Log);
    }

    /// <summary>
    /// Reflection reads the non-public instance field listInfoMap of the SKLoadMap singleton; Begin
    /// polls it until it is no longer null.
    /// </summary>
    static List<InfoMap> Waves() =>
        (List<InfoMap>)typeof(SKLoadMap).GetField("listInfoMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SKLoadMap.Instance);

    // ---- tutorial ----
    [Fact]
    public void TutorialStepsThroughItsTextsOnMap1()
    {
        // With map 1 stored, the first start is expected to bring up TutorialScript with three
        // steps titled MOVE, FIRE and ROCKET, each reached through ButtonSkip.
        PlayerPrefs.SetInt("map", 1);
        Load("GamePlay");
        Do("click ButtonStart");
        Assert.NotNull(Obj("TutorialScript"));
        Assert.Equal("MOVE", Txt("TxtTitle"));
        Do("click ButtonSkip");
        Assert.Equal(("FIRE", "The ship fires by itself"), (Txt("TxtTitle"), Txt("TxtContent")));
        Do("click ButtonSkip");
        Assert.Equal("ROCKET", Txt("TxtTitle"));
        // After the third skip and half a second, TutorialScript must no longer be found.
        Do("click ButtonSkip", "wait 0.5");
        Assert.Null(Obj("TutorialScript"));
    }

    // ---- sound ----
    [Fact]
    public void SoundPoolsEffectsGrowsWhenBusyAndStops()
    {
        PlayerPrefs.SetInt("sound", 1); // saved on by the pause panel before this start
        PlayerPrefs.SetInt("music", 1);
        Load("Menu");
        var s = SoundController.Instance;
        // StopAll gives a quiet baseline: n is the idle pool size and sources is the number of
        // AudioSource components on the controller, the count that shows growth.
        SoundController.StopAll();
        int n = s.Pools.Count, sources = s.GetComponents<AudioSource>().Length;
        var clip = new AudioClip("long", 10);
        // A 10-second clip played n times takes every pooled source, leaving Pools empty and every
        // entry of Spawns playing.
        for (int i = 0; i < n; i++) SoundController.PlaySoundEffect(clip);
        Assert.Empty(s.Pools);
        Assert.All(s.Spawns, a => Assert.True(a.isPlaying));
        // One more effect with the pool empty must add a new AudioSource, so the components become
        // sources + 1 and Spawns becomes n + 1.
        SoundController.PlaySoundEffect(clip);
        Assert.Equal(sources + 1, s.GetComponents<AudioSource>().Length);
        Assert.Equal(n + 1, s.Spawns.Count);
        // StopSoundEffect must return all n + 1 sources to Pools, with none still playing and
        // Spawns empty.
        SoundController.StopSoundEffect();
        Assert.Equal((n + 1, 0), (s.Pools.Count, s.Spawns.Count));
        Assert.DoesNotContain(s.Pools, a => a.isPlaying);
        // finished sources go back to the pool instead of growing it
        var shortClip = new AudioClip("short", 0.1f);
        // n + 1 short clips use the whole enlarged pool; 0.2 s later they have ended, so the next
        // long clip must reuse a finished source instead of adding a component, leaving exactly
        // one playing entry in Spawns.
        for (int i = 0; i <= n; i++) SoundController.PlaySoundEffect(shortClip);
        Wait(0.2f);
        SoundController.PlaySoundEffect(clip);
        Assert.Equal(sources + 1, s.GetComponents<AudioSource>().Length);
        Assert.Single(s.Spawns, a => a.isPlaying);
        // sound and music off: nothing starts
        SoundController.StopAll();
        // With both keys at 0, neither PlaySoundEffect nor PlayBackgroundSound starts anything;
        // turning only music back on is enough for the background source to play.
        PlayerPrefs.SetInt("sound", 0);
        PlayerPrefs.SetInt("music", 0);
        SoundController.PlaySoundEffect(clip);
        SoundController.PlayBackgroundSound(clip);
        Assert.Empty(s.Spawns);
        Assert.False(s.BackgroundSound.isPlaying);
        PlayerPrefs.SetInt("music", 1);
        SoundController.PlayBackgroundSound(clip);
        Assert.True(s.BackgroundSound.isPlaying);
        SoundController.StopAll();
        Assert.False(s.BackgroundSound.isPlaying);
    }

    // ---- score milestones ----
    [Fact]
    public void TargetTextShowsItsSpriteAtScoreMilestones()
    {
        Load("GamePlay");
        var t = Find<TargetText>();
        var img = t.GetComponent<Image>();
        // A score set to 990 must leave the milestone text hidden at scale zero.
        SKGameManager.Instance.SetScore(990);
        Assert.Equal(Vector3.zero, t.transform.localScale);
        // The next call is expected to show sprite reached0 and grow the text to full scale within
        // 0.25 s.
        SKGameManager.Instance.SetScore(10);
        Assert.Equal("reached0", img.sprite.name);
        Wait(0.25f);
        Assert.Equal(Vector3.one, t.transform.localScale);
        // The show step must log a draw of TargetText; about 3.5 s later the text has shrunk back
        // to scale zero.
        Do("show");
        Assert.Contains("draw TargetText", Log);
        Wait(3.5f);
        Assert.Equal(Vector3.zero, t.transform.localScale);
        // 4000 brings the next milestone sprite, reached1, on the same Image.
        SKGameManager.Instance.SetScore(4000);
        Assert.Equal("reached1", img.sprite.name);
        Wait(3.5f);
        // Reloading GamePlay creates a new TargetText, while img still refers to the Image of the
        // previous scene.
        Load("GamePlay");
        SKGameManager.Instance.SetScore(5000);
        Assert.Equal("reached2", Find<TargetText>().Img.sprite.name);
        // The old scene's text is gone and no longer listens.
        Assert.Equal("reached1", img.sprite.name);
    }

    // ---- pages ----
    [Fact]
    public void PageFadesEvenWhenPausedAndShopTabsPaint()
    {
        Load("Menu");
        // With timeScale at 0, the shop's fade must still finish: IsRuning and alpha below 1 right
        // after the click, then alpha 1 and not running after 0.3 s.
        Time.timeScale = 0;
        Do("click BtnShop");
        var shop = PageManager.Instance.ShopPage;
        Assert.True(shop.IsRuning);
        Assert.True(shop.CanvasGroup.alpha < 1);
        Wait(0.3f);
        Assert.False(shop.IsRuning);
        Assert.Equal(1, shop.CanvasGroup.alpha);
        Time.timeScale = 1;
        var pm = PageManager.Instance;
        // Each tab click must activate only its own group, give its button ImgTabOn and its label
        // ColorTabOn, and give the other tab the off sprite.
        Do("click ButtonBullet");
        Assert.Equal((false, true), (shop.SpaceshipGroup.gameObject.activeSelf, shop.BulletGroup.gameObject.activeSelf));
        Assert.Equal((pm.ImgTabOff, pm.ImgTabOn), (Img(shop.ButtonSpaceship), Img(shop.ButtonBullet)));
        Assert.Equal(pm.ColorTabOn, Obj("ButtonBulletLabel").GetComponent<Text>().color);
        Do("click ButtonSpaceship");
        Assert.Equal((pm.ImgTabOn, pm.ImgTabOff), (Img(shop.ButtonSpaceship), Img(shop.ButtonBullet)));
        Assert.Equal(pm.ColorTabOff, Obj("ButtonBulletLabel").GetComponent<Text>().color);
        // ChangeTab paints current off, next on, and moves current to next
        GameObject cur = shop.ButtonBullet.gameObject, next = shop.ButtonSpaceship.gameObject;
        // cur and next are passed by ref, which is how the call can change cur.
        shop.ChangeTab(ref cur, ref next);
        Assert.Equal((pm.ImgTabOff, pm.ImgTabOn), (Img(shop.ButtonBullet), Img(shop.ButtonSpaceship)));
        Assert.Same(shop.ButtonSpaceship.gameObject, cur);
        // Closing fades too: IsRuning is true right after the click and the page object is
        // inactive after 0.35 s.
        Do("click ButtonShopClose");
        Assert.True(shop.IsRuning);
        Wait(0.35f);
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void PageAnimationSlidesAndCallsBack()
    {
        Load("Menu");
        var anim = PageManager.Instance.HomePage.PageAnimation;
        var rt = (RectTransform)Obj("BtnArcade").transform;
        rt.anchoredPosition = new Vector2(7, 100);
        int done = 0;
        // RunInX jumps the target to x -500 at once, keeping its y of 100. It then slides to (0,
        // 50) over 0.2 s and calls the callback, and the 0.6 s wait leaves slack before done is
        // checked.
        anim.RunInX(rt, -500, new Vector2(0, 50), 0.2f, () => done++);
        Assert.Equal(new Vector2(-500, 100), rt.anchoredPosition);
        Wait(0.6f);
        Assert.Equal((new Vector2(0, 50), 1), (rt.anchoredPosition, done));
        // RunOutY from (0, 50) with 500 is expected to end at y -450, which is 50 - 500, and the
        // callback raises done to 2.
        anim.RunOutY(rt, 500, 0, () => done++);
        Wait(0.4f);
        Assert.Equal((new Vector2(0, -450), 2), (rt.anchoredPosition, done));
    }

    [Fact]
    public void RateUsPopupRemembersIsRatedAndClosesByBack()
    {
        Load("Menu");
        Assert.False(PopupRateUs.IsRated);
        Do("click BtnRate", "wait 0.4");
        Assert.NotNull(Obj("PopupRateUs"));
        // IsRated is set while the popup is open; after a reload it still reads true and
        // PlayerPrefs holds Rated as 1.
        PopupRateUs.IsRated = true;
        // The escape key must close the popup.
        Do("key escape", "wait 0.4");
        Assert.Null(Obj("PopupRateUs"));
        Load("Menu");
        Assert.True(PopupRateUs.IsRated);
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
    }

    // ---- the remaining parts ----
    [Fact]
    public void PopupContinuesForExactCoinsAndAsksForMoreWhenShort()
    {
        Load("GamePlay");
        var ui = Obj("Canvas").transform;
        // The popup is assembled by hand under the Canvas. Its parts are a Body child, fields
        // filled by Scenes.Fill, panelMoreCoin, and a panelShop built for the UnityIap instance
        // and turned off. Engine.Frame is called before the popup is shown.
        var p = Scenes.Add<SKPopup>("SKPopup", ui, typeof(RectTransform));
        Scenes.Go("Body", p.transform, typeof(RectTransform));
        Scenes.Fill(p, p.transform);
        p.panelMoreCoin = Scenes.Go("panelMoreCoin", p.transform, typeof(RectTransform));
        p.panelShop = Scenes.PanelShop(ui, UnityIap.Instance).Off();
        Engine.Frame();
        // 499 coins against a price of 500 is one short: btnCoin must open panelMoreCoin and leave
        // the balance at 499.
        PlayerPrefs.SetInt("coin", 499);
        p.Show(500);
        Wait(1.5f);
        Do("click btnCoin");
        Assert.NotNull(Obj("panelMoreCoin"));
        Assert.Equal(499, PlayerPrefs.GetInt("coin"));
        // btnYes must swap panelMoreCoin for the coin shop.
        Do("click btnYes");
        Assert.Null(Obj("panelMoreCoin"));
        Assert.NotNull(Obj("SKPanelShop"));
        // With exactly 500 coins, the click spends all of them, closes the popup and stores
        // buycoin as 1.
        PlayerPrefs.SetInt("coin", 500);
        Do("click btnCoin", "wait 0.3");
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
        Assert.Null(Obj("SKPopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("buycoin"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void CoinShopPanelClosesOnlyOnItsOwnBackdrop()
    {
        // buycoin 1 is written before Shop loads, and the coin shop is expected to be present at
        // once.
        PlayerPrefs.SetInt("buycoin", 1);
        Load("Shop");
        Assert.NotNull(Obj("SKPanelShop"));
        // A click on TxtCoinShop, inside the panel, must leave it open; only a click on
        // SKPanelShop itself closes it.
        Do("click TxtCoinShop");
        Assert.NotNull(Obj("SKPanelShop"));
        Do("click SKPanelShop");
        Assert.Null(Obj("SKPanelShop"));
    }

    [Fact]
    public void BuyCoinShowsTheCoinShop()
    {
        Load("Menu");
        Do("click BtnShop", "wait 0.4", "click BtnAddCoin", "wait 0.4");
        Assert.Equal(1, PlayerPrefs.GetInt("buycoin"));
        Assert.NotNull(Obj("SKPanelShop"));
        // After btnExit, a second BtnAddCoin click must open the coin shop again.
        Do("click btnExit", "click BtnAddCoin");
        Assert.NotNull(Obj("SKPanelShop"));
    }

    [Fact]
    public void GamePlayKeepsOneControllerAcrossLoads()
    {
        Load("GamePlay");
        var first = GamePlayCtrl.Instance;
        Assert.NotNull(first);
        Load("Menu");
        Load("GamePlay");
        // The same instance survives Menu and a second GamePlay load, and only one exists, so the
        // second load must not add a duplicate controller.
        Assert.Same(first, GamePlayCtrl.Instance);
        Assert.Single(Object.FindObjectsOfType<GamePlayCtrl>());
    }

    [Fact]
    public void EffectManagerReusesIdleEffects()
    {
        Load("GamePlay");
        var m = SKEffectManager.Instance;
        // A bare ParticleSystem object serves as the prefab; two InitEff calls while the first is
        // still active must add two children under the manager.
        var pre = Scenes.Add<ParticleSystem>("Fx", null).gameObject;
        m.InitEff(pre, new Vector3(1, 2), Color.red);
        m.InitEff(pre, new Vector3(2, 2), Color.green);
        Assert.Equal(2, m.transform.childCount);
        var fx = m.transform.GetChild(1);
        Assert.Equal((new Vector3(2, 2), true), (fx.position, fx.gameObject.activeSelf));
        // After 1.1 s every child is expected to be inactive. The third call must then reuse a
        // child instead of adding one, and child 1 takes the new position and the blue start
        // colour.
        Wait(1.1f);
        Assert.DoesNotContain(m.transform.Cast<Transform>(), c => c.gameObject.activeSelf);
        m.InitEff(pre, new Vector3(0, 1), Color.blue);
        Assert.Equal(2, m.transform.childCount);
        var last = m.transform.GetChild(1);
        Assert.True(last.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1), last.position);
        Assert.Equal(Color.blue, last.GetComponent<ParticleSystem>().startColor);
    }

    [Fact]
    public void TestPlayerDragsInsideBoundsAndReleaseSlowsTime()
    {
        Load("Test");
        var p = Obj("TestPlayer").transform;
        // A drag from (0, -3) toward x 10 stops at x 3.5 and a drag toward y -10 stops at y -5;
        // these are the limits the ship is held inside.
        Do("down 0 -3", "move 10 -3");
        Assert.Equal(new Vector3(3.5f, -3), p.position);
        Do("move 0 -10");
        Assert.Equal(new Vector3(0, -5), p.position);
        Assert.Equal(1, Time.timeScale);
        // Releasing sets timeScale to 0.2, and moves after the release leave the ship where it
        // was.
        Do("up");
        Assert.Equal(0.2f, Time.timeScale);
        Do("move 2 2");
        Assert.Equal(new Vector3(0, -5), p.position);
    }

    [Fact]
    public void ReadCsvSkipsTheHeader()
    {
        // ReadFile is expected to find the file under _Game/Datas in the working directory, given
        // its name without the .csv extension.
        var dir = Path.Combine(Directory.GetCurrentDirectory(), "_Game", "Datas");
        // made records whether Datas was missing, so the cleanup deletes the _Game tree only when
        // this test created that folder.
        bool made = !Directory.Exists(dir);
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "PartsTest.csv");
        try
        {
            File.WriteAllText(file, "id,name\n1,Falcon\n2,Manic Rider\n");
            var rows = ReadCVSFile.ReadFile("PartsTest");
            // The header id,name is dropped and each remaining line becomes a string array, with
            // the space in "Manic Rider" kept.
            Assert.Equal(new[] { new[] { "1", "Falcon" }, new[] { "2", "Manic Rider" } }, rows);
        }
        finally
        {
            File.Delete(file);
            if (made) Directory.Delete(Path.Combine(Directory.GetCurrentDirectory(), "_Game"), true);
        }
    }

    [Fact]
    public void SpineScaleAndShearApplyKeysToTheBone()
    {
        var sk = new Skeleton();
        // Setup pose: scaleX 3, scaleY 1, shearX 10 and shearY 0.
        var bone = new Bone(new BoneData { scaleX = 3, scaleY = 1, shearX = 10 });
        sk.bones.Add(bone);
        var scale = new ScaleTimeline(2);
        scale.SetFrame(0, 0, 1, 1);
        scale.SetFrame(1, 1, 3, 2);
        var shear = new ShearTimeline(2);
        shear.SetFrame(0, 0, 0, 0);
        shear.SetFrame(1, 1, 20, 40);
        // At time 0.5 the keys interpolate to scale (2, 1.5) and shear (10, 20). The expected 6 =
        // 3·2 and 1.5 = 1·1.5 show key scale multiplying the setup scale. The expected 20 = 10 +
        // 10 and 20 = 0 + 20 show key shear adding to the setup shear.
        scale.Apply(sk, 0, 0.5f, null, 1);
        shear.Apply(sk, 0, 0.5f, null, 1);
        Assert.Equal((6f, 1.5f, 20f, 20f), (bone.scaleX, bone.scaleY, bone.shearX, bone.shearY));
        // At time 2, past the last key, the last frame holds: scale 3·3 = 9 and 1·2 = 2, shear 10
        // + 20 = 30 and 0 + 40 = 40.
        scale.Apply(sk, 0, 2, null, 1);
        shear.Apply(sk, 0, 2, null, 1);
        Assert.Equal((9f, 2f, 30f, 40f), (bone.scaleX, bone.scaleY, bone.shearX, bone.shearY));
        // alpha 0.5 moves halfway from the current pose
        bone.SetToSetupPose();
        // From setup scaleX 3 toward the keyed 9, alpha 0.5 gives 3 + (9 - 3)·0.5 = 6.
        scale.Apply(sk, 0, 2, null, 0.5f);
        Assert.Equal(6f, bone.scaleX);
    }

    // ---- rules: map parsing ----
    const string TestMap = "# test map\n" +
        "tile=ONE\ntype=2\ndistance=1.5\ntime=0.5\nspeed=3\nstart=4,6\nbonus=1,2,7,8\nrotation=true\n" +
        "#[9,9,9,9,9,9,9]\n[0,1,2,0,0,1,1][1,2,5,1,0.5,1,0]\n  [2,3,3,2,1,1,1]\n;\n \n;" +
        "  ;\ntile=TWO\npath=PathLeft,PathRight\nsafe=[1,2][3,4]\n[3,1,0,0,0,1,1]\n;\ntile=THREE\nthienthach=2\n[1,2,1,6,0,1,1]\n;\ntile=BOSS\nboss=1\n";

    [Fact]
    public void MapFileParsesSettingsRowsAndSkipsShortSectionsForAnyLineEnding()
    {
        // Map99.txt is written into Resources/Maps under the test base directory, and
        // StartRound(99) selects it.
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Maps");
        var file = Path.Combine(dir, "Map99.txt");
        try
        {
            List<InfoMap> first = null;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device whose decimal separator is a comma
            // The same text with \n, \r and \r\n line endings must parse alike: the first run's
            // waves are kept and each later run is compared with them through Dump.
            foreach (var nl in new[] { "\n", "\r", "\r\n" })
            {
                File.WriteAllText(file, TestMap.Replace("\n", nl));
                StartRound(99);
                var w = Waves();
                // Four waves come from the sections ONE, TWO, THREE and BOSS. The sections holding
                // only blanks or whitespace between semicolons are not counted. idBoss 1 matches
                // the boss=1 line.
                Assert.Equal((4, 1), (SKLoadMap.countWave, SKLoadMap.idBoss));
                Assert.Equal(new[] { "ONE", "TWO", "THREE", "BOSS" }, w.Select(x => x.TextWave));
                var a = w[0];
                // Wave ONE's lines give TypeSort 2, Distance 1.5, Time 0.5, Speed 3, posStart (4,
                // 6), IsBonus from the bonus line and rotation true. Decimals with a point must
                // parse even under de-DE.
                Assert.Equal((2, 1.5f, 0.5f, 3f, new Vector2(4, 6), true, true), (a.TypeSort, a.Distance, a.Time, a.Speed, a.posStart, a.IsBonus, a.rotation));
                Assert.Equal(new[] { 1, 2, 7, 8 }, a.Bonus);
                // The #-prefixed row adds nothing: three entries remain, two on the first grid
                // line and one on the indented line, giving Count 3 and row sizes 2 and 1.
                Assert.Equal((5, 3), (a.Width, a.Count));
                Assert.Equal(new[] { 2, 1 }, a.Grid.Select(r => r.Count));
                // Entry [1,2,5,1,0.5,1,0] must read as Type 1, Health 2, dx 5, dy 1, Delay 0.5 and
                // Arrow -1, while entry [0,1,2,0,0,1,1] gives Arrow 1.
                var e = a.Grid[0][1];
                Assert.Equal((1, 2, 5, 1, 0.5f, -1), (e.Type, e.Health, e.dx, e.dy, e.Delay, e.Arrow));
                Assert.Equal(1, a.Grid[0][0].Arrow);
                // the second wave keeps the defaults, not the first wave's settings
                var b = w[1];
                // TWO has no settings lines apart from path and safe, so its values are expected
                // to be 0, 0.8, 1 and 10, with no bonus, no rotation and Width 1 for its single
                // entry.
                Assert.Equal((0, 0.8f, 1f, 10f, false, false, 1), (b.TypeSort, b.Distance, b.Time, b.Speed, b.IsBonus, b.rotation, b.Width));
                Assert.Equal(new[] { "PathLeft", "PathRight" }, b.namePath);
                // A wave without a path line still carries two empty path names.
                Assert.Equal(new[] { "", "" }, a.namePath);
                // safe=[1,2][3,4] becomes two points with z 0.
                Assert.Equal(new[] { new Vector3(1, 2), new Vector3(3, 4) }, b.posSafe);
                // idThienThach is -1 for a wave without a thienthach line and 2 for THREE, which
                // has thienthach=2.
                Assert.Equal((-1, 2), (a.idThienThach, w[2].idThienThach));
                if (first == null) first = w;
                else Assert.Equal(Dump(first), Dump(w));
            }
            // After the last parse the running round must place three enemies, as many as wave
            // ONE's entries.
            Assert.True(WaitFor(() => SKLoadMap.Instance.GetListEnemy().Count == 3, 5), Log);
        }
        finally { File.Delete(file); }
    }

    /// <summary>
    /// Flattens each wave's settings, path names and grid entries into one string, so runs with
    /// different line endings are compared with a single equality.
    /// </summary>
    static string Dump(List<InfoMap> w) => string.Join("|", w.Select(x =>
        $"{x.TextWave} {x.TypeSort} {x.Distance} {x.Time} {x.Speed} {x.Width} {x.Count} {string.Join(",", x.namePath)} " +
        string.Join(";", x.Grid.Select(r => string.Join(" ", r.Select(e => $"{e.Type},{e.Health},{e.dx},{e.dy},{e.Delay},{e.Arrow}"))))));

    [Fact]
    public void EveryShippedMapParsesIntoWaves()
    {
        // Maps 1 to 27 each need at least two waves and a non-empty grid in every wave before the
        // last. Each map must also put enemies on screen within 6 s.
        for (int map = 1; map <= 27; map++)
        {
            StartRound(map);
            Assert.True(SKLoadMap.countWave >= 2, "map " + map);
            Assert.All(Waves().Take(SKLoadMap.countWave - 1), w => Assert.NotEmpty(w.Grid));
            Assert.True(WaitFor(() => SKLoadMap.Instance.GetListEnemy().Count > 0, 6), "map " + map);
        }
        Assert.DoesNotContain("Exception", Log);
    }

    // ---- rules: pools across a scene reload ----
    // Pooled objects of the old scene must neither be destroyed by the load nor handed out again.
    [Fact]
    public void ReplayedLevelSpawnsLiveChickensAndItems()
    {
        // The first round must produce an SKItem before the pause menu's btnAgain replays the
        // level.
        StartRound(1);
        Assert.True(Hunt(() => Object.FindObjectsOfType<SKItem>().Any(), 30));
        Do("click btnPause", "click btnAgain", "wait 0.5");
        Begin();
        Assert.True(WaitFor(() => SKLoadMap.Instance.GetListEnemy().Count > 0, 6));
        // Every enemy handed out after the replay must exist and be active in the hierarchy.
        Assert.All(SKLoadMap.Instance.GetListEnemy(), g => Assert.True(g && g.activeInHierarchy));
        Assert.True(Hunt(() => Object.FindObjectsOfType<SKItem>().Any(), 30));
        // Each game type that derives from a GamePool of itself is checked through its static
        // lists: pooled entries must still exist, and spawned entries must exist and be active.
        foreach (var t in typeof(GameLoad).Assembly.GetTypes().Where(IsPool))
        {
            var pool = typeof(GamePool<>).MakeGenericType(t);
            // Assert.True(o, ...) relies on UnityEngine.Object's bool conversion, which is false
            // for destroyed objects.
            Assert.All(Objs(pool, "PooledObjects"), o => Assert.True(o, t.Name));
            Assert.All(Objs(pool, "SpawnedObjects"), o => Assert.True(o && ((Component)o).gameObject.activeInHierarchy, t.Name));
        }
        Assert.DoesNotContain("Exception", Log);
    }

    /// <summary>
    /// Walks up the base types and decides at the first GamePool&lt;&gt; base found: t counts only
    /// if it is that base's own type argument, as in class X : GamePool&lt;X&gt;; a type built on
    /// another type's pool returns false.
    /// </summary>
    static bool IsPool(Type t)
    {
        for (var b = t.BaseType; b != null; b = b.BaseType)
            if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(GamePool<>)) return b.GetGenericArguments()[0] == t;
        return false;
    }

    /// <summary>
    /// Reads a public static field of the closed pool type by name through GetValue(null) and casts
    /// its items to UnityEngine.Object for the existence checks.
    /// </summary>
    static IEnumerable<Object> Objs(Type pool, string list) => ((System.Collections.IEnumerable)pool.GetField(list).GetValue(null)).Cast<Object>();
}
