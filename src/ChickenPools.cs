/// <summary>
/// Gives each chicken type its own pool: the self-referencing generic makes GamePool&lt;T&gt; keep
/// separate static lists for every subclass listed here. Awake needs a Chicken on the same object
/// and subscribes Recycle to its OnRecyle, so Chicken.Recyle returns the object to this pool.
/// </summary>
public class ChickenPool<T> : GamePool<T> where T : ChickenPool<T> {
	protected void Awake(){
		GetComponent<Chicken> ().OnRecyle += this.Recycle;
	}
}

public class Chicken1 : ChickenPool<Chicken1> { }
public class Chicken2 : ChickenPool<Chicken2> { }
public class Chicken3 : ChickenPool<Chicken3> { }
public class Chicken4 : ChickenPool<Chicken4> { }
public class Chicken5 : ChickenPool<Chicken5> { }
public class Chicken6 : ChickenPool<Chicken6> { }
public class Chicken7 : ChickenPool<Chicken7> { }
public class Chicken8 : ChickenPool<Chicken8> { }
public class Chicken9 : ChickenPool<Chicken9> { }
public class Chicken10 : ChickenPool<Chicken10> { }
public class Chicken11 : ChickenPool<Chicken11> { }
public class Chicken12 : ChickenPool<Chicken12> { }
public class SpaceChicken : ChickenPool<SpaceChicken> { }
