using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the board's effects: one prefab per animType (none set: no effect), placed on a cell or
/// at a point and removed after its time.
/// </summary>
public class AnimScript : MonoBehaviour {
	public List<animType> animTypes = new List<animType> ();
	public List<GameObject> animPrefabs = new List<GameObject> ();
	public float animTime = 1f;

	public GameObject GetAnim (animType type) {
		int i = animTypes.IndexOf (type);
		if (i < 0 || animPrefabs [i] == null)
			return null;
		return (GameObject)Instantiate (animPrefabs [i]);
	}

	public void doAnim (animType type, int x, int y, Vector3 offset) {
		doAnimOfPos (type, JMFUtils.gm.board [x, y].position + offset + new Vector3 (0, 0, -2));
	}

	public void doAnimOfPos (animType type, Vector3 pos) {
		GameObject ani = GetAnim (type);
		if (ani == null)
			return;
		ani.transform.position = pos;
		Destroy (ani, animTime);
	}
}
