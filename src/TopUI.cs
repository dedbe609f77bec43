using UnityEngine;

/// <summary>
/// The bar over the board: level number, score, moves left and the stars won so far.
/// </summary>
public class TopUI : MonoBehaviour {
	public int curLevel;
	public tk2dTextMesh scoreTxt;
	public tk2dTextMesh movesTxt;

	void Start () {
		int.TryParse (Application.loadedLevelName, out curLevel);
	}

	void Update () {
		if (scoreTxt != null)
			scoreTxt.text = JMFUtils.gm.score.ToString ();
		if (movesTxt != null)
			movesTxt.text = JMFUtils.wc.MovesLeft.ToString ();
	}

	/// <summary>
	/// One star for each OwnsGameManager.StarScore step the score has reached.
	/// </summary>
	public int GetStarNum () {
		int n = 0;
		foreach (int s in JMFUtils.gm.ownsGameMgrCs.StarScore) {
			if (JMFUtils.gm.score >= s)
				n++;
		}
		return Mathf.Min (n, 3);
	}
}
