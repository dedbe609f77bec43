using UnityEngine;

/// <summary>
/// Ties an object on the board (a piece, or an effect laid over one) to its cell; disabled while
/// the piece breaks. With a tk2dUIItem on it, a click on it is a click on that cell.
/// </summary>
public class PieceTracker : MonoBehaviour {
	[HideInInspector]
	public int[] boardPosition = new int[2];

	private tk2dUIItem item;

	void OnEnable () {
		item = GetComponent<tk2dUIItem> ();
		if (item != null)
			item.OnClick += clickAction;
	}

	void OnDisable () {
		if (item != null)
			item.OnClick -= clickAction;
	}

	void clickAction () {
		JMFRelay.onPieceClick (boardPosition [0], boardPosition [1]);
	}
}
