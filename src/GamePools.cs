/*
 * Declares nine near-identical pooled component types, each a GamePool closed over itself, so
 * every variant is a separate pool type. On Awake, each one hooks its inherited Recycle method to
 * the OnRecyle event of the SKThienThach component on the same GameObject, so raising that event
 * returns the object through Recycle.
 */
using UnityEngine;

public class ThienThach1 : GamePool<ThienThach1> {
	private void Awake(){
		// GetComponent returns null when the GameObject has no SKThienThach, and this line then
		// throws; the same holds for every class below.
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach2 : GamePool<ThienThach2> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach3 : GamePool<ThienThach3> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}

}

public class ThienThach4 : GamePool<ThienThach4> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach5 : GamePool<ThienThach5> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach6 : GamePool<ThienThach6> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach7 : GamePool<ThienThach7> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach8 : GamePool<ThienThach8> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}

public class ThienThach9 : GamePool<ThienThach9> {
    private void Awake(){
		GetComponent<SKThienThach> ().OnRecyle += this.Recycle;
	}
}
