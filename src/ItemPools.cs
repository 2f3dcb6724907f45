/// <summary>
/// Each needs an SKItem on the same object; its recycle returns it to this pool.
/// </summary>
public class BulletSpace : GamePool<BulletSpace> {
	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}

public class BulletChicken9 : GamePool<BulletChicken9> {
	void Awake(){
		GetComponent<SKItem> ().OnRecyle += Recycle;
	}
}
