using UnityEngine;

/// <summary>
/// One cell of the board: its panel (null where the layout has no cell), the piece on it and its place.
/// </summary>
public class Board {
	public GameManager gm;
	public int[] arrayRef = new int[2];
	public BoardPanel panel;
	public GamePiece piece;
	public Vector3 position;
	public bool noSplash;
	public bool hasImg;

	public bool isFilled { get { return piece != null; } }

	public bool canHold { get { return panel != null && panel.pnd.isFillable (panel); } }

	public bool Matchable () {
		return piece != null && !piece.busy && !piece.justCreated && piece.pd.isMatchable () && panel.pnd.isMatchable (panel);
	}

	public bool Switchable () {
		return piece != null && !piece.busy && panel.pnd.isSwitchable (panel);
	}

	public void SetPiece (GamePiece gp) {
		piece = gp;
		gp.master = this;
		gp.thisPiece.GetComponent<PieceTracker> ().boardPosition = arrayRef;
	}

	/// <summary>
	/// True when no cell lies below this one in its column.
	/// </summary>
	public bool IsBottom () {
		for (int y = arrayRef [1] - 1; y >= 0; y--) {
			if (gm.board [arrayRef [0], y].panel != null)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Landing from PieceDrop: the piece at (nextX, nextY) rests and bounces.
	/// </summary>
	public void AnimationEffect (int nextX, int nextY, bool bounce, Vector3 dir) {
		GamePiece gp = gm.board [nextX, nextY].piece;
		if (gp == null)
			return;
		gp.falling = false;
		if (bounce)
			gp.thisPiece.GetComponent<PieceDrop> ().BounceMove ();
	}

	public void HitPanel (bool splash) {
		if (panel == null)
			return;
		if (splash ? panel.pnd.splashDamage (panel) : panel.pnd.gotHit (panel)) {
			bool gone = panel.durability <= 0;
			gm.SetPanel (this, gone ? gm.basicPanel : panel.pnd, gone ? gm.basicPanel.durability : panel.durability);
		}
	}

	/// <summary>
	/// Breaks the piece here: its panel takes the hit, a special fires its power (unless marked),
	/// the score is shown, and with splash the neighbours' panels and junk take splash damage.
	/// </summary>
	public bool destroyPiece (int mScore, bool splash) {
		GamePiece gp = piece;
		if (gp == null || gp.destroying || gp.justCreated)
			return false;
		HitPanel (false);
		if (!gp.pd.isDestructible ())
			return false;
		gp.destroying = true;
		if (!gp.marked)
			gp.pd.performPower (arrayRef);
		RemovePiece ();
		gp.pd.onPieceDestroyed (gp);
		JMFUtils.wc.Collect (gp);
		if (mScore > 0) {
			gm.score += mScore;
			JMFUtils.poolCs.SetScoreNum (mScore, gp.slotNum, position, Vector3.one);
		}
		if (splash) {
			foreach (Board n in gm.Neighbours (this)) {
				n.HitPanel (true);
				if (n.piece != null && !n.piece.busy && !n.piece.pd.isMatchable () && n.piece.pd.isDestructible ())
					n.destroyPiece (0, false);
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the piece off the board and plays its breaking (back to the pool when pooling).
	/// </summary>
	public void RemovePiece () {
		GamePiece gp = piece;
		piece = null;
		gp.destroying = true;
		gp.thisPiece.GetComponent<PieceTracker> ().enabled = false;
		gp.thisPiece.GetComponent<PieceDrop> ().DestroyPiece ();
		gm.StartCoroutine (gm.Breaking ());
	}

	public void destroyMarked () {
		if (piece != null && piece.marked)
			destroyPiece (0, false);
	}

	/// <summary>
	/// Puts a new piece of the given kind, in this piece's colour, in its place.
	/// </summary>
	public void convertToSpecial (PieceDefinition pd, bool withAnim = true) {
		int slot = piece != null ? piece.slotNum : gm.RandomColor ();
		if (piece != null)
			RemovePiece ();
		GamePiece gp = gm.MakePiece (this, pd, slot);
		gp.justCreated = true;
		JMFUtils.audioScript.playSound (PlayFx.CONVERTSPEC);
		if (withAnim) {
			gm.animScript.doAnim (animType.CONVERTSPEC, arrayRef [0], arrayRef [1], Vector3.zero);
			pd.OnCreatAnim (gp);
		}
	}

	public void UseHammer () {
		if (piece == null || gm.CheckBoardActive () || gm.isGameOver || gm.onReset)
			return;
		gm.PropMgr.curState = PropType.none;
		gm.animScript.doAnim (animType.usePropAni, arrayRef [0], arrayRef [1], Vector3.zero);
		destroyPiece (gm.matchScore, true);
		gm.StartSettle ();
	}
}
