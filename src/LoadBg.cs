using UnityEngine;

public class LoadBg : MonoBehaviour {

	void Awake(){
		#if UNITY_IPHONE
		transform.position=new Vector3(-889,0,897);
		#endif
	}
}
