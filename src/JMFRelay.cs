using UnityEngine;

/// <summary>
/// Passes the board's clicks to the game manager.
/// </summary>
public class JMFRelay {
	public static void onPieceClick (int x, int y) {
		JMFUtils.gm.onPieceClick (x, y);
	}
}
