using UnityEngine;

/// <summary>
/// The prop in hand during a level. Props aimed at a cell (hammer, magic hand, spanner) wait in
/// curState for the next click; the others act at once.
/// </summary>
public class PropManager {
	public PropType curState = PropType.none;

	public void UseProp (PropInfo info) {
		GameManager gm = JMFUtils.gm;
		PropType type = info.type;
		JMFUtils.audioScript.playSound (PlayFx.PropSelectSound);
		switch (type) {
		case PropType.hammer:
		case PropType.magicHand:
		case PropType.shark:
			curState = curState == type ? PropType.none : type;
			break;
		case PropType.addMoves:
		case PropType.addTime:
			JMFUtils.wc.AddMoves (info.addMove);
			break;
		case PropType.vortex:
		case PropType.fishReset:
			gm.Shuffle ();
			break;
		}
	}

	/// <summary>
	/// The click after an aimed prop: the hammer breaks the piece, the magic hand turns it into a
	/// line piece, the spanner clears its row.
	/// </summary>
	public void UseOn (Board b) {
		GameManager gm = JMFUtils.gm;
		if (curState == PropType.hammer) {
			b.UseHammer ();
			return;
		}
		if (b.piece == null || !b.piece.pd.isMatchable ())
			return;
		gm.animScript.doAnim (animType.usePropAni, b.arrayRef [0], b.arrayRef [1], Vector3.zero);
		if (curState == PropType.magicHand) {
			b.convertToSpecial (Random.Range (0, 2) == 0 ? (PieceDefinition)gm.verticalPiece : gm.horizontalPiece);
			gm.StartCoroutine (gm.lockJustCreated (b, .3f));
		} else if (curState == PropType.shark) {
			gm.horizontalPiece.performPower (b.arrayRef);
		}
		curState = PropType.none;
		gm.StartSettle ();
	}
}
