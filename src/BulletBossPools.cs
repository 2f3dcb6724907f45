// SKBulletBoss.Recyle raises OnRecyle and Spawn raises OnSpawn, then returns Obj: both reach the pool here.
public class BulletBossPool<T> : GamePool<T> where T : BulletBossPool<T> {
	protected void Awake(){
		var bullet = GetComponent<SKBulletBoss> ();
		bullet.OnRecyle += Recycle;
		bullet.OnSpawn += () => bullet.Obj = Spawn ().GetComponent<SKBulletBoss> ();
	}
}

public class bulletBoss2 : BulletBossPool<bulletBoss2> { }
public class bulletBoss3 : BulletBossPool<bulletBoss3> { }
public class bulletBoss4 : BulletBossPool<bulletBoss4> { }
public class bulletBoss5 : BulletBossPool<bulletBoss5> { }
public class bulletBoss6 : BulletBossPool<bulletBoss6> { }
