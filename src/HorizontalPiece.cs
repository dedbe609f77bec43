/*
 * Defines the row-clearing special piece. A match of four in a row creates it. When fired, it
 * clears its row outward with a growing delay. It can also merge with a row, column or broom piece
 * into a combined blast, using gm for the board, animations, timed destruction and the vertical
 * piece's power.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A special piece that clears its row outward from itself, one tile per step.
/// </summary>
[AddComponentMenu("JMF/Pieces/HorizontalPiece")]
public class HorizontalPiece : PieceDefinition {

	public float delayPerPiece = 0.05f;

	public override bool performPower (int [] arrayRef) {
		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);
		gm.animScript.doAnim (animType.ARROWH, arrayRef [0], arrayRef [1], Vector3.zero);
		ClearRow (arrayRef [0], arrayRef [1]);
		return false;
	}

	public override bool powerMatched (int posX1, int posY1, int posX2, int posY2, bool execute, PieceDefinition thisPd, PieceDefinition otherPd) {
		// Any other partner returns false, so the caller can try other rules; with execute false
		// this only reports whether the pair would merge.
		if (!(otherPd is HorizontalPiece || otherPd is VerticalPiece || otherPd is BroomPiece))
			return false;
		if (execute)
			StartCoroutine (doPowerMerge (posX1, posY1, posX2, posY2, otherPd));
		return true;
	}

	public override void OnCreatAnim (GamePiece gp) {
		GameObject ani = gm.animScript.GetAnim (animType.remove4Ani_h);
		if (ani != null) {
			ani.transform.parent = gp.thisPiece.transform;
			ani.transform.localPosition = new Vector3 (0, 0, -1);
			ani.GetComponent<PieceTracker> ().boardPosition = gp.master.arrayRef;
		}
	}

	/// <summary>
	/// Four in a row: linkedCubesY holds the others in bd's row.
	/// </summary>
	public override bool matchConditions (Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY, List<Board> broomCubesXY) {
		// More than two linked cubes means at least four pieces in the row counting bd. A power
		// already on bd fires first, and if bd holds a special piece, a random linked cube becomes
		// the new piece instead.
		if (linkedCubesY.Count > 2) {
			if (bd.isFilled)
				bd.piece.pd.performPower (bd.arrayRef);
			JMFUtils.audioScript.playSound (PlayFx.Combine4);
			if (!(bd.piece.pd is NormalPiece))
				linkedCubesY [Random.Range (0, linkedCubesY.Count)].convertToSpecial (this, false);
			else
				bd.convertToSpecial (this);
			StartCoroutine (gm.lockJustCreated (bd, .3f));
			return true;
		}
		return false;
	}

	void ClearRow (int x, int y) {
		gm.SetNoSplash (true, new int[] { x, y });
		for (int i = 0; i < gm.boardWidth; i++) {
			// Tiles i steps away on either side share the delay delayPerPiece*i. With x=2, width 5
			// and 0.05, tiles 1 and 3 go at 0.05s and tiles 0 and 4 at 0.1s; steps past an edge
			// are skipped.
			if (x - i >= 0)
				StartCoroutine (gm.destroyInTime (x - i, y, delayPerPiece * i, 50));
			if (x + i < gm.boardWidth)
				StartCoroutine (gm.destroyInTime (x + i, y, delayPerPiece * i, 50));
		}
	}

	IEnumerator doPowerMerge (int posX1, int posY1, int posX2, int posY2, PieceDefinition otherPd) {
		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);
		StartCoroutine (gm.mergePieces (posX1, posY1, posX2, posY2, false));
		// Waiting gemSwitchSpeed lets the merge animation finish before any tile is destroyed.
		yield return new WaitForSeconds (gm.gemSwitchSpeed);
		if (otherPd is BroomPiece) {
			gm.BroomOneClear (gm.board [posX2, posY2], gm.broomSpeed);
			yield return new WaitForSeconds (0.2f);
		}
		gm.board [posX1, posY1].destroyMarked ();
		gm.board [posX2, posY2].destroyMarked ();
		// Two in one row get the cross, as for a vertical one; two in different rows clear both rows.
		if (otherPd is VerticalPiece || (otherPd is HorizontalPiece && posY1 == posY2)) {
			gm.animScript.doAnim (animType.ARROWVH, posX2, posY2, Vector3.zero);
			gm.verticalPiece.doPowerVertical (new int[] { posX2, posY2 });
		} else if (otherPd is HorizontalPiece) {
			gm.animScript.doAnim (animType.ARROWH, posX1, posY1, Vector3.zero);
			ClearRow (posX1, posY1);
		}
		gm.animScript.doAnim (animType.ARROWH, posX2, posY2, Vector3.zero);
		ClearRow (posX2, posY2);
	}
}
