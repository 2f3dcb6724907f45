/// <summary>
/// Holds compile-time string constants so other code can share these values through one identifier
/// instead of repeating literals. Because they are const, each value is copied into every caller at
/// compile time. Most values equal their identifier, but several do not: Sound holds lowercase
/// "sound", and the p and pfire names hold percentage strings such as "60%" and "60%-fire". Code
/// that reads or compares these strings sees the value, not the identifier.
/// </summary>
public class GameTag
{ 
    public const string BulletManager = "BulletManager";
    public const string Enemy = "Enemy";
    public const string HopQua = "HopQua";
    public const string Player = "Player";
    public const string Safe = "Safe";
    public const string NenDuoi = "NenDuoi";
    public const string OnHit= "OnHit";
    public const string Fire = "Fire";
    public const string Sound = "sound";
    public const string music = "music";
    public const string shopBullet0 = "shopBullet0";
    public const string shopBullet1 = "shopBullet1";
    public const string shopBullet2 = "shopBullet2";
    public const string shopBullet3 = "shopBullet3";
    public const string shopBullet4 = "shopBullet4";
    public const string shopBullet5 = "shopBullet5";
    public const string map = "map";
    public const string maxScore = "maxScore";
    public const string coin = "coin";
    public const string max_map = "max_map";
    public const string highScore = "highScore";
    public const string idShip = "idShip";
    public const string hit = "hit";
    public const string animation = "animation";
    public const string nomal = "nomal";
    public const string p100 = "100%";
    public const string pfire100 = "100%-fire";
    public const string pfire60 = "60%-fire";
    public const string pfire30 = "30%-fire";
    public const string pfire10 = "10%-fire";
    public const string p60 = "60%";
    public const string p30 = "30%";
    public const string p10 = "10%";
    public const string path = "path";
    public const string info = "info";
    public const string time = "time";
    public const string maxPower = "maxPower";
    public const string dame = "dame";
}
