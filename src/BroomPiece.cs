using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Made from five in a line; it sweeps every piece of one colour off the board.
/// </summary>
[AddComponentMenu("JMF/Pieces/BroomPiece")]
public class BroomPiece : PieceDefinition {

	public override bool performPower (int [] arrayRef) {
		gm.BroomOneClear (gm.board [arrayRef [0], arrayRef [1]], gm.broomSpeed);
		return false;
	}

	/// <summary>
	/// Swapped with a plain piece it sweeps that piece's colour, with another broom the whole board;
	/// the line pieces handle a broom themselves.
	/// </summary>
	public override bool powerMatched (int posX1, int posY1, int posX2, int posY2, bool execute, PieceDefinition thisPd, PieceDefinition otherPd) {
		if (otherPd is VerticalPiece || otherPd is HorizontalPiece || !otherPd.isMatchable ())
			return false;
		if (execute)
			StartCoroutine (doPowerBroom (posX1, posY1, posX2, posY2, otherPd is BroomPiece));
		return true;
	}

	public override bool matchConditions (Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY, List<Board> broomCubesXY) {
		if (linkedCubesX.Count > 3 || linkedCubesY.Count > 3) {
			if (bd.isFilled)
				bd.piece.pd.performPower (bd.arrayRef);
			JMFUtils.audioScript.playSound (PlayFx.TLFourCombine);
			bd.convertToSpecial (this);
			StartCoroutine (gm.lockJustCreated (bd, .3f));
			return true;
		}
		return false;
	}

	IEnumerator doPowerBroom (int posX1, int posY1, int posX2, int posY2, bool all) {
		StartCoroutine (gm.mergePieces (posX1, posY1, posX2, posY2, false));
		yield return new WaitForSeconds (gm.gemSwitchSpeed);
		if (all) {
			int i = 0;
			foreach (Board b in gm.board)
				StartCoroutine (gm.destroyInTime (b.arrayRef [0], b.arrayRef [1], gm.broomSpeed * i++, 50));
		} else {
			gm.BroomOneClear (gm.board [posX2, posY2], gm.broomSpeed);
		}
		yield return new WaitForSeconds (0.2f);
		gm.board [posX1, posY1].destroyMarked ();
		gm.board [posX2, posY2].destroyMarked ();
	}
}
