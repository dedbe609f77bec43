using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A kind of piece, with a skin per colour; the board asks it how its pieces match, fire and break.
/// </summary>
public class PieceDefinition : MonoBehaviour {

	[HideInInspector]
	public GameManager gm;
	public GameObject[] skin;
	public animType destroyAnimtype = animType.GLOBALDESTROY;
	public int diggerMoveNum = 1;

	public PieceDefinition () { }

	public virtual bool isMatchable () { return true; }
	public virtual bool isDestructible () { return true; }
	public virtual bool performPower (int [] arrayRef) { return false; }
	public virtual bool powerMatched (int posX1, int posY1, int posX2, int posY2, bool execute, PieceDefinition thisPd, PieceDefinition otherPd) { return false; }
	public virtual void OnCreatAnim (GamePiece gp) { }
	public virtual bool matchConditions (Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY, List<Board> broomCubesXY) { return false; }

	public virtual void onPieceDestroyed (GamePiece gp) {
		gm.animScript.doAnim (destroyAnimtype, gp.master.arrayRef [0], gp.master.arrayRef [1], Vector3.zero);
		JMFUtils.wc.SetDiggerMoveNum (diggerMoveNum);
	}
}
