using UnityEngine;

public class ChangeSprite : MonoBehaviour {

	tk2dSlicedSprite sp;
	// Use this for initialization
	void Start () {
		// Requires a tk2dSlicedSprite on this object; swaps its sprite once, at start.
		sp = GetComponent<tk2dSlicedSprite>();
		sp.SetSprite("fish_fish_itme store02");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
