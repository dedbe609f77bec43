/*
 * A special piece that clears whole columns: matchConditions turns a cell into this piece when the
 * X link list holds more than two cells, and performPower then clears the column through the
 * piece's position. powerMatched checks, and when execute is set starts, combos with another
 * vertical, horizontal or broom piece. Each combo coroutine starts gm.mergePieces, waits
 * gm.gemSwitchSpeed, destroys both merged pieces and then sweeps rows or columns outward from a
 * centre. All board access, timing and scoring go through the inherited gm object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("JMF/Pieces/VerticalPiece")]
public class VerticalPiece : PieceDefinition {

	/// <summary>
	/// Seconds added per cell of distance from the origin, so a clear spreads outward instead of
	/// happening all at once.
	/// </summary>
	public float delayPerPiece = 0.05f;
	
	public VerticalPiece () : base () { }
	
	public override bool performPower (int [] arrayRef) {
		
		doPowerVertical (arrayRef);
		
		return false;
	}
	
	public override bool powerMatched (int posX1, int posY1, int posX2, int posY2, bool execute, PieceDefinition thisPd, PieceDefinition otherPd) {
		
		// Returns true for vertical, horizontal and broom partners whether or not execute is set,
		// so a call with execute false only tests whether a combo exists.
		if (otherPd is VerticalPiece) {
			if (execute) {
				// Two vertical pieces in the same column get the cross clear centred on the second
				// position rather than two column clears.
				if (posX1 == posX2)
					StartCoroutine (doPowerMergeVH (posX1, posY1, posX2, posY2));
				else
					StartCoroutine (doPowerMergeTwoV (posX1, posY1, posX2, posY2));
			}
			return true;
		}
		else if (otherPd is HorizontalPiece) {
			if (execute)
				StartCoroutine (doPowerMergeVH (posX1, posY1, posX2, posY2));
			return true;
		}
		else if (otherPd is BroomPiece) {
			if (execute)
				StartCoroutine (doPowerMergeBroomV (posX1, posY1, posX2, posY2));
			return true;
		}
		
		return false;
	}
	
	public override void OnCreatAnim (GamePiece gp) {
		if (gp.thisPiece != null) {
			// The animation is parented to the piece at z -1, and its tracker is given the board
			// cell it belongs to.
			GameObject ani = gm.animScript.GetAnim (animType.remove4Ani_v);
			if (ani != null) {
				ani.transform.parent = gp.thisPiece.transform;
				ani.transform.localPosition = new Vector3 (0, 0, -1);
				ani.GetComponent<PieceTracker> ().boardPosition = gp.master.arrayRef;
			}
		}
	}

	public override bool matchConditions (Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY, List<Board> broomCubesXY) {
		
		if (linkedCubesX.Count > 2) {
			
			// A special piece already in the cell fires its own power before the cell is
			// converted.
			if (bd.isFilled) {
				bd.piece.pd.performPower (bd.arrayRef);
			}

			JMFUtils.audioScript.playSound (PlayFx.Combine4);
			// If the cell holds a non-normal piece, a random cell from the X link list becomes the
			// vertical piece instead of bd.
			if (!(bd.piece.pd is NormalPiece)) {
				linkedCubesX [Random.Range (0, linkedCubesX.Count)].convertToSpecial (this, false);
			} else {
				bd.convertToSpecial (this);
			}
			// The new piece is locked for 0.3 seconds after creation.
			StartCoroutine (gm.lockJustCreated (bd, .3f));
			return true;
		}
		return false;
	}

	public void doPowerVertical (int[] pos) {
		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);

		int mScore = 50;
		
		gm.animScript.doAnim (animType.ARROWV, pos [0], pos [1], Vector3.zero);
		
		gm.SetNoSplash (false, pos);
		
		// Both directions are swept up to boardHeight steps. At i = 0 both branches hit the origin
		// with no delay. For y = 2, height 8 and delay 0.05: cells 1 and 3 go at 0.05 s, cells 0
		// and 4 at 0.1 s, then only the upper cells up to cell 7 at 0.25 s.
		for (int i = 0; i < gm.boardHeight; i++) {
			
			if (pos [1] - i >= 0) { // make sure its not below the board
				StartCoroutine (gm.destroyInTime (pos [0], pos [1] - i, delayPerPiece * i, mScore));
			}
			
			if (pos [1] + i < gm.boardHeight) { // make sure its not above the board
				StartCoroutine (gm.destroyInTime (pos [0], pos [1] + i, delayPerPiece * i, mScore));
			}
		}
	}

	IEnumerator doPowerMergeVH (int posX1, int posY1, int posX2, int posY2) {
		
		
		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);
		
		StartCoroutine (gm.mergePieces (posX1, posY1, posX2, posY2, false));
		yield return new WaitForSeconds (gm.gemSwitchSpeed);
		
		int mScore = 50;
		// The cross (the full row and full column through the second position) is centred on
		// posX2, posY2.
		gm.animScript.doAnim (animType.ARROWVH, posX2, posY2, Vector3.zero);
		// Both merged cells are destroyed before the sweeps start.
		gm.board [posX1, posY1].destroyMarked ();
		gm.board [posX2, posY2].destroyMarked ();

		gm.SetNoSplash (true, new int[]{ posX2, posY2 });
		gm.SetNoSplash (false, new int[]{ posX2, posY2 });
		
		for (int i = 0; i < gm.boardWidth; i++) {
			
			if (posX2 - i >= 0) // make sure its not left of the board
				StartCoroutine (gm.destroyInTime (posX2 - i, posY2, delayPerPiece * i, mScore));
			
			if (posX2 + i < gm.boardWidth) // make sure its not right of the board
				StartCoroutine (gm.destroyInTime (posX2 + i, posY2, delayPerPiece * i, mScore));
		}
		
		for (int i = 0; i < gm.boardHeight; i++) {
			
			if (posY2 - i >= 0) // make sure its not below the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 - i, delayPerPiece * i, mScore));
			
			if (posY2 + i < gm.boardHeight) // make sure its not above the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 + i, delayPerPiece * i, mScore));
		}
	}

	IEnumerator doPowerMergeTwoV (int posX1, int posY1, int posX2, int posY2) {

		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);
		
		StartCoroutine (gm.mergePieces (posX1, posY1, posX2, posY2, false));
		yield return new WaitForSeconds (gm.gemSwitchSpeed);
		
		int mScore = 50;
		gm.animScript.doAnim (animType.ARROWV, posX2, posY2, Vector3.zero);
		gm.animScript.doAnim (animType.ARROWV, posX1, posY1, Vector3.zero);
		gm.board [posX1, posY1].destroyMarked ();
		gm.board [posX2, posY2].destroyMarked ();

		// Each merged piece clears its own column, each one with its own delay ramp.
		gm.SetNoSplash (false, new int[]{ posX1, posY1 });		
		for (int i = 0; i < gm.boardHeight; i++) {
			
			if (posY1 - i >= 0) // make sure its not below the board
				StartCoroutine (gm.destroyInTime (posX1, posY1 - i, delayPerPiece * i, mScore));
			
			if (posY1 + i < gm.boardHeight) // make sure its not above the board
				StartCoroutine (gm.destroyInTime (posX1, posY1 + i, delayPerPiece * i, mScore));
		}

		gm.SetNoSplash (false, new int[]{ posX2, posY2 });
		for (int i = 0; i < gm.boardHeight; i++) {
			
			if (posY2 - i >= 0) // make sure its not below the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 - i, delayPerPiece * i, mScore));
			
			if (posY2 + i < gm.boardHeight) // make sure its not above the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 + i, delayPerPiece * i, mScore));
		}
	}

	IEnumerator doPowerMergeBroomV (int posX1, int posY1, int posX2, int posY2) {

		StartCoroutine (gm.mergePieces (posX1, posY1, posX2, posY2, false));
		yield return new WaitForSeconds (gm.gemSwitchSpeed);
		
		int mScore = 50;
		// The broom clear runs first, and the column clear follows 0.2 seconds later.
		gm.BroomOneClear (gm.board [posX2, posY2], gm.broomSpeed);
		yield return new WaitForSeconds (0.2f);
		gm.animScript.doAnim (animType.ARROWV, posX2, posY2, Vector3.zero);
		JMFUtils.audioScript.playSound (PlayFx.ARROWFX);
		gm.board [posX1, posY1].destroyMarked ();
		gm.board [posX2, posY2].destroyMarked ();
		gm.SetNoSplash (false, new int[]{ posX2, posY2 });
		for (int i = 0; i < gm.boardHeight; i++) {
			if (posY2 - i >= 0) // make sure its not below the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 - i, delayPerPiece * i, mScore));
			
			if (posY2 + i < gm.boardHeight) // make sure its not above the board
				StartCoroutine (gm.destroyInTime (posX2, posY2 + i, delayPerPiece * i, mScore));
		}
	}


	public override void onPieceDestroyed (GamePiece gp) { 
		// Plays the destroy animation at the piece's board position and passes diggerMoveNum on to
		// wc.
		gm.animScript.doAnim (destroyAnimtype, gp.master.arrayRef [0], gp.master.arrayRef [1], Vector3.zero);
		JMFUtils.wc.SetDiggerMoveNum (diggerMoveNum);
	}

}
