/*
 * Builds the gameplay half of the page scene and returns its game manager and ship for the page
 * builder to wire to the HUD. Small helpers set up trigger colliders, kinematic bodies, waypoint
 * paths, edge triggers, item prefabs and boss shot controllers. Game creates the managers and
 * paths first, then the bullet and item prefabs, then the map's chicken, rock, boss and
 * boss-bullet prefab arrays, and last the ship and its rocket. Prefabs go under the inactive root
 * passed in as pre. The boss egg is built before the bosses because their shots reference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using Spine.Unity;
using UnityEngine;

// The game half of the page scene: managers, the map with its chicken, meteor and boss prefabs, the ship.
public static partial class Scenes
{
    /// <summary>
    /// Returns the same collider so a call can be chained, for example to set a size.
    /// </summary>
    static T Trigger<T>(T c, string tag = null) where T : Collider2D
    {
        c.isTrigger = true;
        if (tag != null) c.tag = tag;
        return c;
    }

    static CircleCollider2D Circle(Component c, float radius, string tag = null)
    {
        // Reuses a CircleCollider2D that was already in the object's component list, so the object
        // never ends up with a second, unconfigured one.
        var col = c.GetComponent<CircleCollider2D>() ?? c.gameObject.AddComponent<CircleCollider2D>();
        col.radius = radius;
        return Trigger(col, tag);
    }

    static Rigidbody2D Kinematic(Component c)
    {
        // Kinematic with zero gravity, so the body moves only by script and never falls.
        var rb = c.GetComponent<Rigidbody2D>() ?? c.gameObject.AddComponent<Rigidbody2D>();
        rb.isKinematic = true;
        rb.gravityScale = 0;
        return rb;
    }

    /// <summary>
    /// The xy array holds flattened x,y pairs and must have an even, nonzero length. The first pair
    /// also becomes startPoint.
    /// </summary>
    static PathData Path(string name, float[] xy)
    {
        var p = new PathData { name = name };
        for (int i = 0; i < xy.Length; i += 2) p.points.Add(new Vector3(xy[i], xy[i + 1]));
        p.startPoint = p.points[0];
        return p;
    }

    // A thin trigger across the field, tagged as its name.
    static void Edge(string tag, float y)
    {
        // Twelve units wide, far more than the 7.2-unit visible width, so nothing crosses the line
        // without touching it.
        var b = Trigger(Add<BoxCollider2D>(tag, null).At(0, y), tag);
        b.size = new Vector2(12, 0.5f);
    }

    // An item prefab: SKItem with its pool class, a falling body, a sprite and a glow child.
    static T Item<T>(string name, Transform pre, TypeItem type) where T : Component
    {
        // Spr adds the Rigidbody2D and Animator from the component list. Gravity is zeroed below.
        var r = Spr(name, pre, typeof(Rigidbody2D), typeof(Animator));
        r.gameObject.AddComponent<SKItem>().typeItem = type;
        Circle(r, 0.25f);
        r.GetComponent<Rigidbody2D>().gravityScale = 0;
        // The glow child is visible only on the BonusBullet item.
        Spr(name + "Glow", r.transform).enabled = type == TypeItem.BonusBullet;
        // The pool class is added last and returned, so the chicken manager fields hold that
        // component.
        return r.gameObject.AddComponent<T>();
    }

    static GameObject Shot(Transform boss, int i, GameObject bullet)
    {
        // The first shot fires 5 bullets over 60° at speed 3 every 1.2 s. The second fires 9 over
        // 150° at speed 2.5 every 1.5 s.
        var s = Add<UbhShotCtrl>("Shot" + i, boss);
        s.bulletPrefab = bullet;
        s.bulletNum = i == 0 ? 5 : 9;
        s.spreadAngle = i == 0 ? 60 : 150;
        s.speed = 3 - i * 0.5f;
        s.interval = 1.2f + i * 0.3f;
        return s.gameObject;
    }

    static (SKGameManager gm, SKPlayerController player) Game(Transform pre)
    {
        // The GamePlayCtrl lives under the prefab root, so it stays inactive while GamePlay2 holds
        // it.
        Add<GamePlay2>("GamePlay2", null).cls = Add<GamePlayCtrl>("GamePlayCtrl", pre);
        Add<UbhObjectPool>("UbhObjectPool", null);
        Add<SKEffectManager>("SKEffectManager", null);
        // Flattened pairs for PathLeft. PathRight negates each even-indexed value, which are the x
        // values, so (-4.5,7) becomes (4.5,7).
        float[] left = { -4.5f, 7, -3, 4, -1.5f, 1, 0, -1, 1.5f, 1, 0, 3.5f, -2, 5 };
        Add<WaypointManager>("WaypointManager", null).paths = new List<PathData>
        {
            Path("PathLeft", left), Path("PathRight", left.Select((v, i) => i % 2 == 0 ? -v : v).ToArray()),
            Path("PathWave", new[] { -4.5f, 5, -2.5f, 3, -1, 5, 0.5f, 3, 2, 5, 3.5f, 3, 2, 1, 0, 2 }),
            Path("PathLoop", new[] { 0, 7.5f, 0, 3, 2, 1, 3, 3, 1.5f, 5, -1.5f, 5, -3, 3, -2, 1, 0, 2.5f }),
        };
        // The triggers sit just outside the 6.4 half height, one below at y −7 and one above at
        // 7.5, each tagged with its own name.
        Edge("NenDuoi", -7);
        Edge("BulletManager", 7.5f);

        var gm = Add<SKGameManager>("SKGameManager", null, typeof(AudioSource));
        gm.goBg = Spr("Background", null).gameObject;
        gm.goBg.AddComponent<BackgroundScroll>();
        gm.materialBg = new[] { new Material("bg0"), new Material("bg1") };
        gm.SpineAnim = Enumerable.Range(0, 3).Select(i => new SkeletonDataAsset("ship" + i)).ToArray();
        var ctrl = Add<GameController>("GameController", null);
        ctrl.CatEffectColors = new[] { Color.cyan, Color.yellow, new Color(1, 0, 1) };
        var load = Add<GameLoad>("GameLoad", null);
        // At y 6.4, the top edge of the view for a camera at the origin.
        load.ThienThanchSpawn = Go("ThienThachSpawn", null).transform.At(0, 6.4f);
        load.ChickenDieEffect = Add<ChickenDieEffect>("HitEffect", pre, typeof(ParticleSystem));
        load.ChickenDieEffectColor = new[] { Color.red, Color.yellow, Color.green };
        Add<EndLessMode>("EndLessMode", null);

        var bm = Add<SKBulletManager>("SKBulletManager", null);
        bm.SpriteBullets = Sprites("bullet", 3).ToList();
        var bullet = Spr("Bullet", pre, typeof(BoxCollider2D));
        // A thin 0.15×0.5 trigger box. Together with the kinematic body it collides without being
        // pushed.
        Trigger(bullet.GetComponent<BoxCollider2D>()).size = new Vector2(0.15f, 0.5f);
        Kinematic(bullet);
        bm.BulletPrefab = bullet.gameObject.AddComponent<SKBullet>();

        var cm = Add<SKChickenManager>("SKChickenManager", null);
        // Each item prefab pairs a TypeItem with its pool class and is stored on the chicken
        // manager field of the same class.
        cm.Trung = Item<Trung>("Egg", pre, TypeItem.Trung);
        cm.DuiGa = Item<DuiGa>("Drumstick", pre, TypeItem.DuiGa);
        cm.CoinGold = Item<CoinGold>("CoinGold", pre, TypeItem.Gold);
        cm.CoinSilver = Item<CoinSilver>("CoinSilver", pre, TypeItem.Silver);
        cm.ThitGa1 = Item<ThitGa1>("Meat1", pre, TypeItem.ThitGa1);
        cm.ThitGa2 = Item<ThitGa2>("Meat2", pre, TypeItem.ThitGa2);
        cm.Hamberger = Item<Hamberger>("Hamburger", pre, TypeItem.Hamberger);
        cm.bonusbullet = Item<bonusbullet>("BonusBullet", pre, TypeItem.BonusBullet);
        cm.Shit = Item<Shit>("Dropping", pre, TypeItem.Shit);
        cm.BulletChicken9 = Item<BulletChicken9>("Chicken9Bullet", pre, TypeItem.BulletChicken9);
        cm.BulletSpace = Item<BulletSpace>("SpaceBullet", pre, TypeItem.BulletSpace);
        cm.spineChicken1 = Enumerable.Range(0, 3).Select(i => new SkeletonDataAsset("chicken0-" + i)).ToArray();
        cm.spriteEffBullet = Sprites("bonusGlow", 5);
        cm.spriteBullets = Sprites("bonusBullet", 5);
        cm.spriteItems = Sprites("item", 2);
        cm.spriteEggBreak = new Sprite("eggBreak");
        // The bosses' Uni Bullet Hell shots fire eggs: an SKItem that hits the ship.
        var egg = Item<UbhBullet>("BossEgg", pre, TypeItem.Egg).gameObject;

        // The map (its grid hangs below y 5) with its prefabs: index = the map files' type / boss id.
        var lm = Add<SKLoadMap>("SKLoadMap", null).At(0, 5);
        // Thirteen pool classes. Index i is the map files' chicken type.
        Type[] pools = { typeof(Chicken1), typeof(Chicken2), typeof(Chicken3), typeof(Chicken4), typeof(Chicken5), typeof(Chicken6),
            typeof(SpaceChicken), typeof(Chicken7), typeof(Chicken8), typeof(Chicken9), typeof(Chicken10), typeof(Chicken11), typeof(Chicken12) };
        lm.chickenPrefab = new List<Chicken>();
        lm.arrChicken = new MonoBehaviour[pools.Length];
        for (int i = 0; i < pools.Length; i++)
        {
            var ck = Add<SKChicken>("Chicken" + i, pre, typeof(Chicken), pools[i]);
            // Indices 0–5 map to the same enum value, 6 to SpaceChicken, 12 to ThanhChan, and 7–11
            // to the value one lower. So index 7 gives (TypeChicken)6 and index 11 gives
            // (TypeChicken)10.
            ck.typeChicken = i < 6 ? (TypeChicken)i : i == 6 ? TypeChicken.SpaceChicken : i == 12 ? TypeChicken.ThanhChan : (TypeChicken)(i - 1);
            ck.DefaultScale = Vector3.one;
            // Scores run from 10 for Chicken0 to 130 for Chicken12.
            ck.Score = 10 * (i + 1);
            ck.idBonus = -1;
            // Indices 4 and 9 drop Shit. Every other index drops Trung.
            ck.typeItem = i % 5 == 4 ? TypeItem.Shit : TypeItem.Trung;
            // The first six chickens get endless types 0,0,1,1,2,2 and the rest get 0. Endless HP
            // runs from 3 to 15.
            ck.EndlessType = i < 6 ? i / 2 : 0;
            ck.EndlessHP = 3 + i;
            // The hit area is a separate child tagged Enemy with radius 0.35.
            Circle(Go("Col", ck.transform).transform, 0.35f, "Enemy");
            ck.skAni = Add<SkeletonAnimation>("chicken" + i, ck.transform);
            ck.Eff = Add<ParticleSystem>("ChickenEff", ck.transform);
            // Only index 6 gets SKChickenSpace, with a kinematic body that it moves itself.
            if (i == 6) ck.gameObject.AddComponent<SKChickenSpace>().rigid2d = Kinematic(ck);
            // Both lists are filled in the same order, so index i names the same prefab in each.
            lm.chickenPrefab.Add(ck.GetComponent<Chicken>());
            lm.arrChicken[i] = ck;
        }
        Type[] rocks = { typeof(ThienThach1), typeof(ThienThach2), typeof(ThienThach3), typeof(ThienThach4), typeof(ThienThach5),
            typeof(ThienThach6), typeof(ThienThach7), typeof(ThienThach8), typeof(ThienThach9) };
        lm.arrThienThach = new MonoBehaviour[rocks.Length];
        for (int i = 0; i < rocks.Length; i++)
        {
            var m = Add<SKThienThach>("Meteor" + i, pre, typeof(AudioSource));
            m.gameObject.AddComponent(rocks[i]);
            // Index 3 is the gift box: flagged isHopQua, with its own sprite and the HopQua tag.
            // Indices 0–2 use "meteor" and 4–8 use "bigMeteor" with a larger 0.8 radius.
            m.isHopQua = i == 3;
            m.idBonus = -1;
            var body = Spr(i == 3 ? "giftBox" : i < 3 ? "meteor" : "bigMeteor", m.transform);
            Circle(body, i > 3 ? 0.8f : 0.45f, i == 3 ? "HopQua" : "Enemy");
            m.goBody = body.gameObject;
            // The explosion starts hidden and has its own sprite.
            m.effExplode = Spr("MeteorBoom", m.transform, typeof(ParticleSystem)).Off().GetComponent<ParticleSystem>();
            lm.arrThienThach[i] = m;
        }
        // Five boss classes. Array index 0 to 4 holds SKBoss1, 2, 3, 5 and 6, so the index is not
        // the class number.
        Type[] bosses = { typeof(SKBoss1), typeof(SKBoss2), typeof(SKBoss3), typeof(SKBoss5), typeof(SKBoss6) };
        lm.arrBoss = new MonoBehaviour[bosses.Length];
        for (int i = 0; i < bosses.Length; i++)
        {
            var go = Go("Boss" + i, pre, typeof(AudioSource), typeof(BossScore), bosses[i]);
            var b = lm.arrBoss[i] = (MonoBehaviour)go.GetComponent(bosses[i]);
            // Set works through reflection because the fields live on different classes. A class
            // without the named public field is skipped silently. MaxHealth runs 200, 250, up to
            // 400.
            Set(b, "MaxHealth", 200f + 50 * i);
            Set(b, "typeBoss", TypeBoss.Boss2);
            var skin = Add<SkeletonAnimation>("boss" + i, go.transform);
            Set(b, "skAni", skin);
            Set(b, "Eff", Add<ParticleSystem>("BossEff", go.transform));
            Set(b, "spriteHealth", Spr("HealthBar", go.transform).At(0, 1.5f).transform);
            Set(b, "trnSpam", go.transform);
            // Both shots fire the boss egg prefab.
            Set(b, "goShotList", new List<GameObject> { Shot(go.transform, 0, egg), Shot(go.transform, 1, egg) });
            // Boss scores are 500 per position: 500, 1000, up to 2500.
            go.GetComponent<BossScore>().Score = 500 * (i + 1);
            // On the skeleton, which a dead boss hides, so it takes no more hits.
            Trigger(skin.gameObject.AddComponent<BoxCollider2D>(), "Enemy").size = new Vector2(2.4f, 1.6f);
        }
        Type[] shots = { typeof(bulletBoss2), typeof(bulletBoss3), typeof(bulletBoss4), typeof(bulletBoss5), typeof(bulletBoss6) };
        // The prefabs are named bossBullet2 to bossBullet6. The list holds each one's
        // SKBulletBoss, and the class from shots sits beside it.
        lm.SkBulletBoss = shots.Select((t, i) =>
        {
            var r = Spr("bossBullet" + (i + 2), pre);
            Circle(r, 0.2f);
            var s = r.gameObject.AddComponent<SKBulletBoss>();
            r.gameObject.AddComponent(t);
            return s;
        }).ToList();

        // The ship: a trigger body (tag Player), the shield (tag Safe), the gun and the rocket.
        var pl = Add<SKPlayerController>("Player", null, typeof(PolygonCollider2D)).At(0, -3.5f);
        pl.tag = "Player";
        pl._collider = Trigger(pl.GetComponent<PolygonCollider2D>());
        // A triangle with its tip forward at y 0.5 and a 0.8-wide base.
        pl._collider.points = new[] { new Vector2(-0.4f, -0.4f), new Vector2(0.4f, -0.4f), new Vector2(0, 0.5f) };
        Kinematic(pl);
        pl.Animation = Add<SkeletonAnimation>("Ship", pl.transform);
        pl._damBullet = new List<float> { 0.8f, 1f, 0.3f }; // level 1 of SKBulletManager.StartDame
        pl.EffectDie = Spr("ShipExplode", pl.transform).Off().gameObject;
        pl.Particle = Add<ParticleSystem>("ShipTrail", pl.transform);
        pl.Duoi = Spr("ShipFlame", pl.transform).At(0, -0.6f).gameObject;
        pl.arrGun1 = new[] { Go("Gun", pl.transform).transform.At(0, 0.6f) };
        // A 0.8-radius shield trigger tagged Safe, hidden until activated.
        pl.goSafe = Circle(Spr("Shield", pl.transform), 0.8f, "Safe").Off().gameObject;
        pl.goEffStartBullet5 = Spr("EffBullet5", pl.transform).Off().gameObject;
        pl.trRocket = Go("RocketButtonPos", pl.transform).transform.At(0.9f, -0.6f);
        var rocket = Spr("Rocket", pre).gameObject.AddComponent<SKRocket>();
        rocket.goEff1 = Add<ParticleSystem>("RocketTrail", rocket.transform);
        rocket.goEff = Spr("RocketBlast", rocket.transform, typeof(ParticleSystem)).Off().GetComponent<ParticleSystem>();
        rocket.goEff3 = Spr("RocketHit", pre).gameObject;
        // ~0 sets every bit, so the rocket's mask matches all layers.
        rocket.layerMask = ~0;
        pl.goRocket = rocket.gameObject;
        ctrl.Player = pl.gameObject;
        // The page builder hangs the HUD's texts and buttons on both of these.
        return (gm, pl);
    }
}
