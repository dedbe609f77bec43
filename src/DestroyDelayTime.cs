using UnityEngine;

public class DestroyDelayTime : MonoBehaviour {

    public float delayTime = 0.5f;
	// Use this for initialization
	void Start ()
    {
        // Destroys the whole GameObject delayTime seconds after Start; change delayTime before
        // then.
        Destroy(this.gameObject,delayTime);
	}
}
