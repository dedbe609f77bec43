/*
 * Drives one level on a grid of Board cells that exists in full, with panel null where the layout
 * has no cell. Clicks come through onPieceClick, and a valid swap goes to PlayerMoved, which
 * starts Settle. Settle is a per-frame loop that collects treasures, drops and refills pieces and
 * clears matches until two quiet frames pass; it then reshuffles a stuck board and asks
 * WinningConditions whether the level has ended. Coroutines that destroy or merge pieces raise the
 * busy counter while they run, and CheckBoardActive reads it together with the swap and settle
 * flags to block input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: builds the board from OwnsGameManager and BoardLayout, takes the clicks, swaps,
/// matches, fires specials, drops and refills until the board rests, then asks the goals.
/// </summary>
[RequireComponent(typeof(OwnsGameManager), typeof(VisualizedGrid))]
public class GameManager : MonoBehaviour {
	public OwnsGameManager ownsGameMgrCs;
	public AnimScript animScript;
	public StartLevelTips startLevelTips;
	public PropManager PropMgr = new PropManager ();
	public Board[,] board;
	public int boardWidth;
	public int boardHeight;
	public float gemSwitchSpeed = 0.2f;
	public float broomSpeed = 0.05f;
	public bool canMove = true;
	public bool onReset;
	public bool isGameOver;
	public int score;
	public int matchScore = 20;

	// 掉落参数，PieceDrop 读取
	public bool acceleratedVelocity = true;
	public float accelerated = 1.2f;
	public float maxSpeed = 28f;
	public float constantSpeed = 20f;
	public float boundAccelerated = 2f;
	public float zFnum = 0.1f;
	public int bounceNum = 4;

	public NormalPiece normalPiece;
	public VerticalPiece verticalPiece;
	public HorizontalPiece horizontalPiece;
	public BroomPiece broomPiece;
	public PieceDefinition treasurePiece;
	public PieceDefinition junkPiece;
	public PanelDefinition basicPanel;
	public PanelDefinition frostPanel;
	public PanelDefinition oilPanel;
	public PanelDefinition shadedPanel;
	public PanelDefinition enginePanel;

	WinningConditions wc;
	VisualizedGrid grid;
	/// <summary>
	/// The cell picked by the first click of a swap; null when none is picked.
	/// </summary>
	Board selected;
	/// <summary>
	/// Cells of the last valid swap, favoured when choosing where a special forms; cleared when
	/// Settle ends.
	/// </summary>
	Board swapA, swapB;
	/// <summary>
	/// Count of running destroy, break and merge coroutines; any non-zero value keeps the board
	/// active.
	/// </summary>
	int busy;
	bool swapping, settling;
	/// <summary>
	/// Combo count within one move: each cleared group adds one, and PlayerMoved resets it.
	/// </summary>
	int linkNum;

	void Awake () {
		JMFUtils.gm = this;
		ownsGameMgrCs = GetComponent<OwnsGameManager> ();
		wc = GetComponent<WinningConditions> ();
		grid = GetComponent<VisualizedGrid> ();
		boardWidth = ownsGameMgrCs.boardWidth;
		boardHeight = ownsGameMgrCs.boardHeight;
	}

	void Start () {
		// Definitions get this manager before any board code calls into them.
		foreach (PieceDefinition pd in new PieceDefinition[] { normalPiece, verticalPiece, horizontalPiece, broomPiece, treasurePiece, junkPiece }) {
			if (pd != null)
				pd.gm = this;
		}
		GameStateManager.SetGameState (GameState.OnGame);
		BuildBoard ();
		// A prefilled board with no move is shuffled at once; an empty board is filled by Settle
		// through Fall's spawning instead.
		if (ownsGameMgrCs.hasStartPiece && !HasPossibleMove ())
			Shuffle ();
		if (startLevelTips != null)
			StartCoroutine (startLevelTips.targetShowTween ());
		if (!ownsGameMgrCs.hasStartPiece)
			StartSettle ();
	}

	/// <summary>
	/// Every position gets a Board, even layout gaps, so board[x, y] is never null and gaps are
	/// told apart by a null panel.
	/// </summary>
	void BuildBoard () {
		BoardLayout layout = GetComponent<BoardLayout> ();
		board = new Board[boardWidth, boardHeight];
		for (int y = 0; y < boardHeight; y++) {
			for (int x = 0; x < boardWidth; x++) {
				Board b = new Board ();
				b.gm = this;
				b.arrayRef = new int[] { x, y };
				b.position = grid.GetPosition (x, y);
				board [x, y] = b;
				char c = layout.GetCell (x, y);
				if (c == ' ')
					continue;
				PanelDefinition pnd = c == 'f' || c == 'F' ? frostPanel : c == 'o' ? oilPanel : c == 's' || c == 'h' ? shadedPanel : c == 'e' ? enginePanel : basicPanel;
				b.hasImg = c == 'h';
				// 'F' is frost with durability 2; every other cell uses its definition's own
				// durability.
				SetPanel (b, pnd, c == 'F' ? 2 : pnd.durability);
				// Treasure and junk use a random skin index as their slot number.
				if (c == 't')
					MakePiece (b, treasurePiece, Random.Range (0, treasurePiece.skin.Length));
				else if (c == 'j')
					MakePiece (b, junkPiece, Random.Range (0, junkPiece.skin.Length));
			}
		}
		if (ownsGameMgrCs.hasStartPiece) {
			// Start pieces go on after all panels exist. foreach over the 2D array walks each
			// column from the bottom, with y varying fastest, so a cell's left and lower
			// neighbours are already filled when StartColor checks them.
			foreach (Board b in board) {
				if (b.panel != null && b.canHold && b.piece == null)
					MakePiece (b, normalPiece, StartColor (b));
			}
		}
		// Panels are told the game has started only after the pieces are placed.
		foreach (Board b in board) {
			if (b.panel != null)
				b.panel.pnd.onGameStart (b);
		}
	}

	/// <summary>
	/// With NoMatchAtStart, a colour is dropped when the two cells to the left or the two cells
	/// below already hold it; if every colour is dropped, a random colour is taken.
	/// </summary>
	int StartColor (Board b) {
		List<int> colors = new List<int> ();
		for (int i = 0; i < ownsGameMgrCs.NumOfActiveType; i++) {
			if (!ownsGameMgrCs.NoMatchAtStart || (!SameAs (b, -1, 0, i) && !SameAs (b, 0, -1, i)))
				colors.Add (i);
		}
		return colors.Count == 0 ? RandomColor () : colors [Random.Range (0, colors.Count)];
	}

	/// <summary>
	/// True when the cells at offset (dx, dy) and at twice that offset both hold matchable pieces
	/// of color; cells off the board give false.
	/// </summary>
	bool SameAs (Board b, int dx, int dy, int color) {
		Board b1 = GetBoard (b.arrayRef [0] + dx, b.arrayRef [1] + dy);
		Board b2 = GetBoard (b.arrayRef [0] + dx * 2, b.arrayRef [1] + dy * 2);
		return b1 != null && b2 != null && b1.Matchable () && b2.Matchable () && b1.piece.slotNum == color && b2.piece.slotNum == color;
	}

	public int RandomColor () {
		return Random.Range (0, ownsGameMgrCs.NumOfActiveType);
	}

	public Board GetBoard (int x, int y) {
		return x >= 0 && y >= 0 && x < boardWidth && y < boardHeight ? board [x, y] : null;
	}

	/// <summary>
	/// The first call for a cell creates its clickable object and PanelTracker; later calls keep
	/// that object and replace only the skin.
	/// </summary>
	public void SetPanel (Board b, PanelDefinition pnd, int durability) {
		if (b.panel == null) {
			GameObject cell = new GameObject ("Panel" + b.arrayRef [0] + "_" + b.arrayRef [1]);
			cell.transform.parent = transform;
			cell.transform.position = b.position;
			cell.AddComponent<tk2dUIItem> ();
			PanelTracker tracker = cell.AddComponent<PanelTracker> ();
			tracker.gm = this;
			tracker.boardPosition = b.arrayRef;
			b.panel = new BoardPanel ();
			b.panel.master = b;
			b.panel.cellObj = cell;
		} else if (b.panel.panelObj != null) {
			Destroy (b.panel.panelObj);
		}
		b.panel.pnd = pnd;
		b.panel.durability = durability;
		// The skin index is min(durability, skin count) - 1: durability 2 with two skins uses
		// skin[1], and durability 5 still uses the last one. Durability must be at least 1.
		b.panel.panelObj = (GameObject)Instantiate (pnd.skin [Mathf.Min (durability, pnd.skin.Length) - 1]);
		b.panel.panelObj.transform.parent = b.panel.cellObj.transform;
		b.panel.panelObj.transform.localPosition = new Vector3 (0, 0, 1);
		pnd.onPanelCreate (b.panel);
	}

	public GamePiece MakePiece (Board b, PieceDefinition pd, int slotNum) {
		GameObject prefab = pd.skin [slotNum];
		// A pooled object is reused by prefab name and must already carry PieceDrop and
		// PieceTracker; only new instances get them here.
		GameObject obj = JMFUtils.isPooling ? JMFUtils.poolCs.GetNormalPool (prefab.name) : null;
		if (obj == null) {
			obj = (GameObject)Instantiate (prefab);
			obj.AddComponent<PieceDrop> ();
			obj.AddComponent<PieceTracker> ();
		}
		obj.transform.parent = transform;
		obj.transform.position = b.position + new Vector3 (0, 0, -1);
		GamePiece gp = new GamePiece ();
		gp.pd = pd;
		gp.slotNum = slotNum;
		gp.thisPiece = obj;
		b.SetPiece (gp);
		return gp;
	}

	// ---- 点击与交换 ----

	/// <summary>
	/// Whether the player may act on the board now: a move or a prop.
	/// </summary>
	public bool CanAct () {
		return canMove && !onReset && !isGameOver && GameStateManager.curGameState == GameState.OnGame && !CheckBoardActive ();
	}

	public void onPieceClick (int x, int y) {
		if (!CanAct ())
			return;
		Board b = board [x, y];
		// An armed prop takes the click in place of selection.
		if (PropMgr.curState != PropType.none) {
			PropMgr.UseOn (b);
			return;
		}
		// With no moves left, or on a cell that cannot be swapped, the selection is cleared.
		if (wc.MovesLeft <= 0 || !b.Switchable ()) {
			selected = null;
			return;
		}
		// A second click on an orthogonal neighbour swaps. With (2,3) selected, a click on (2,4)
		// swaps, a click on (3,4) selects (3,4) instead, and a click on the same cell again
		// deselects it.
		if (selected != null && selected != b && Mathf.Abs (selected.arrayRef [0] - x) + Mathf.Abs (selected.arrayRef [1] - y) == 1) {
			StartCoroutine (SwitchPieces (selected, b));
			selected = null;
		} else {
			selected = selected == b ? null : b;
		}
	}

	IEnumerator SwitchPieces (Board a, Board b) {
		swapping = true;
		JMFUtils.audioScript.playSound (PlayFx.SWITCHFX);
		yield return StartCoroutine (SwapTween (a, b));
		// After the tween the pieces have traded cells, so moved is the piece that came from a.
		// Its power is tried first, and the other piece's power only if the first declines.
		GamePiece moved = b.piece, other = a.piece;
		bool power = moved.pd.powerMatched (b.arrayRef [0], b.arrayRef [1], a.arrayRef [0], a.arrayRef [1], true, moved.pd, other.pd)
			|| other.pd.powerMatched (a.arrayRef [0], a.arrayRef [1], b.arrayRef [0], b.arrayRef [1], true, other.pd, moved.pd);
		// A swap counts when a power fired or any match exists anywhere on the board; otherwise
		// the same tween swaps the pieces back and no move is spent.
		if (power || FindMatches ().Count > 0) {
			swapA = a;
			swapB = b;
			PlayerMoved ();
		} else {
			JMFUtils.audioScript.playSound (PlayFx.BADMOVEFX);
			yield return StartCoroutine (SwapTween (a, b));
		}
		swapping = false;
	}

	IEnumerator SwapTween (Board a, Board b) {
		GamePiece pa = a.piece, pb = b.piece;
		// Pieces move by the offset between the two cells; the cells take their new pieces only
		// after the tween time.
		LeanTween.move (pa.thisPiece, pa.thisPiece.transform.position + b.position - a.position, gemSwitchSpeed);
		LeanTween.move (pb.thisPiece, pb.thisPiece.transform.position + a.position - b.position, gemSwitchSpeed);
		yield return new WaitForSeconds (gemSwitchSpeed);
		a.SetPiece (pb);
		b.SetPiece (pa);
	}

	/// <summary>
	/// A move (or a prop) was spent: counted, the panels told, the board left to settle.
	/// </summary>
	public void PlayerMoved () {
		wc.moveNum++;
		// The combo count restarts with each move.
		linkNum = 0;
		foreach (PanelDefinition pnd in new PanelDefinition[] { basicPanel, frostPanel, oilPanel, shadedPanel, enginePanel }) {
			if (pnd != null)
				pnd.onPlayerMove ();
		}
		StartSettle ();
	}

	public void StartSettle () {
		// This guard keeps a single Settle loop running.
		if (!settling)
			StartCoroutine (Settle ());
	}

	public bool CheckBoardActive () {
		if (busy > 0 || swapping || settling)
			return true;
		foreach (Board b in board) {
			if (b.piece != null && b.piece.falling)
				return true;
		}
		return false;
	}

	// ---- 消除、掉落、连锁 ----

	IEnumerator Settle () {
		settling = true;
		// The loop ends only after two frames in a row in which nothing was busy, falling,
		// collected, moved or matched.
		int quiet = 0;
		while (quiet < 2) {
			yield return null;
			bool falling = false;
			foreach (Board b in board)
				falling |= b.piece != null && b.piece.falling;
			if (busy > 0 || falling) {
				quiet = 0;
			} else if (CollectTreasures () || Fall ()) {
				quiet = 0;
			} else {
				List<List<Board>> groups = FindMatches ();
				if (groups.Count > 0) {
					DestroyMatches (groups);
					quiet = 0;
				} else {
					quiet++;
				}
			}
		}
		// The swap cells are cleared so later cascades get no bonus.
		swapA = swapB = null;
		settling = false;
		if (!HasPossibleMove ())
			Shuffle ();
		// CheckEnd waits stopTime and skips the check if the game has ended or the board has
		// become active again, for instance when a prop started a new settle.
		StartCoroutine (CheckEnd ());
	}

	IEnumerator CheckEnd () {
		yield return new WaitForSeconds (ownsGameMgrCs.stopTime);
		if (!isGameOver && !CheckBoardActive ())
			wc.CheckGameEnd ();
	}

	/// <summary>
	/// First marks every horizontal, then every vertical, run of three or more same-coloured
	/// matchable pieces, then joins the marked cells into groups by a four-neighbour flood fill on
	/// colour. Crossing runs merge into one group, and so do touching parallel runs of one colour.
	/// </summary>
	public List<List<Board>> FindMatches () {
		bool[,] hit = new bool[boardWidth, boardHeight];
		for (int d = 0; d < 2; d++) {
			int outer = d == 0 ? boardHeight : boardWidth, inner = d == 0 ? boardWidth : boardHeight;
			for (int o = 0; o < outer; o++) {
				int start = 0;
				// i runs one past the end, where c is null, so a run that reaches the edge is
				// still closed. In row A A A B, i=3 closes cells 0 to 2 as a run of three and
				// start moves to 3.
				for (int i = 1; i <= inner; i++) {
					Board s = d == 0 ? board [start, o] : board [o, start];
					Board c = i < inner ? (d == 0 ? board [i, o] : board [o, i]) : null;
					if (c != null && s.Matchable () && c.Matchable () && s.piece.slotNum == c.piece.slotNum)
						continue;
					if (i - start >= 3 && s.Matchable ()) {
						for (int k = start; k < i; k++) {
							if (d == 0) hit [k, o] = true; else hit [o, k] = true;
						}
					}
					start = i;
				}
			}
		}
		List<List<Board>> groups = new List<List<Board>> ();
		bool[,] seen = new bool[boardWidth, boardHeight];
		foreach (Board b in board) {
			if (!hit [b.arrayRef [0], b.arrayRef [1]] || seen [b.arrayRef [0], b.arrayRef [1]])
				continue;
			List<Board> group = new List<Board> { b };
			seen [b.arrayRef [0], b.arrayRef [1]] = true;
			for (int i = 0; i < group.Count; i++) {
				foreach (Board n in Neighbours (group [i])) {
					if (hit [n.arrayRef [0], n.arrayRef [1]] && !seen [n.arrayRef [0], n.arrayRef [1]] && n.piece.slotNum == b.piece.slotNum) {
						seen [n.arrayRef [0], n.arrayRef [1]] = true;
						group.Add (n);
					}
				}
			}
			groups.Add (group);
		}
		return groups;
	}

	/// <summary>
	/// The order is left, right, below, above; cells off the board are left out, but gap cells are
	/// not.
	/// </summary>
	public List<Board> Neighbours (Board b) {
		List<Board> lst = new List<Board> ();
		int x = b.arrayRef [0], y = b.arrayRef [1];
		foreach (Board n in new Board[] { GetBoard (x - 1, y), GetBoard (x + 1, y), GetBoard (x, y - 1), GetBoard (x, y + 1) }) {
			if (n != null)
				lst.Add (n);
		}
		return lst;
	}

	/// <summary>
	/// Counts the group cells in an unbroken line from bd in both directions along (dx, dy),
	/// leaving out bd itself.
	/// </summary>
	List<Board> Line (Board bd, List<Board> group, int dx, int dy) {
		List<Board> lst = new List<Board> ();
		for (int s = -1; s <= 1; s += 2) {
			for (int k = 1; ; k++) {
				Board n = GetBoard (bd.arrayRef [0] + dx * k * s, bd.arrayRef [1] + dy * k * s);
				if (n == null || !group.Contains (n))
					break;
				lst.Add (n);
			}
		}
		return lst;
	}

	void DestroyMatches (List<List<Board>> groups) {
		foreach (List<Board> group in groups) {
			Board bd = null;
			int best = -1;
			foreach (Board b in group) {
				// The rank is the length of both lines through the cell plus 100 for a swapped
				// cell, so a swap cell beats any line length below 100; ties keep the first cell
				// found.
				int rank = Line (b, group, 0, 1).Count + Line (b, group, 1, 0).Count + (b == swapA || b == swapB ? 100 : 0);
				if (rank > best) {
					best = rank;
					bd = b;
				}
			}
			// linkedX holds the cells along (0, 1) and linkedY the cells along (1, 0); others is
			// the group without bd.
			List<Board> linkedX = Line (bd, group, 0, 1), linkedY = Line (bd, group, 1, 0), others = new List<Board> (group);
			others.Remove (bd);
			int slot = bd.piece.slotNum;
			bool special = false;
			// Broom is tried before vertical and horizontal; the first definition that accepts
			// forms its special at bd.
			foreach (PieceDefinition pd in new PieceDefinition[] { broomPiece, verticalPiece, horizontalPiece }) {
				if (pd != null && pd.matchConditions (bd, linkedX, linkedY, others)) {
					special = true;
					break;
				}
			}
			linkNum++;
			// The score grows with group size and combo: 20 × 3 × 1 = 60 for the first three, and
			// 20 × 4 × 2 = 160 for a four in the next cascade.
			int mScore = matchScore * group.Count * linkNum;
			score += mScore;
			JMFUtils.poolCs.SetScoreNum (mScore, slot, bd.position, Vector3.one);
			// Combo sounds step up from LinkDestroySound1, capped at the eighth sound.
			JMFUtils.audioScript.playSound (special ? PlayFx.SPECIALMATCH : (PlayFx)((int)PlayFx.LinkDestroySound1 + Mathf.Min (linkNum, 8) - 1));
			JMFUtils.poolCs.ShowLinkWord (linkNum);
			foreach (Board b in group) {
				// A just-made special keeps its piece and only hits its panel; other just-created
				// pieces are held for 0.3 s more. Every other piece breaks with splash.
				if (b.piece != null && b.piece.justCreated) {
					b.HitPanel (false);
					if (b != bd)
						StartCoroutine (lockJustCreated (b, .3f));
				} else {
					b.destroyPiece (0, true);
				}
			}
		}
	}

	/// <summary>
	/// First compacts each column from the bottom, and only if nothing moved straight down does it
	/// try one diagonal slide. Returns whether anything moved.
	/// </summary>
	bool Fall () {
		bool moved = false;
		for (int x = 0; x < boardWidth; x++) {
			int spawned = 0;
			for (int y = 0; y < boardHeight; y++) {
				Board b = board [x, y];
				if (b.panel == null || !b.canHold || b.piece != null)
					continue;
				Board src = null;
				bool blocked = false;
				// Scans upward past gap cells and empty holdable cells; the first other cell
				// either supplies a piece (holdable, gravity allowed, not busy) or blocks the
				// column.
				for (int sy = y + 1; sy < boardHeight && src == null && !blocked; sy++) {
					Board a = board [x, sy];
					if (a.panel == null || (a.canHold && a.piece == null))
						continue;
					if (a.canHold && a.panel.pnd.allowsGravity (a.panel) && !a.piece.busy)
						src = a;
					else
						blocked = true;
				}
				if (src != null) {
					Drop (src.piece, b, 0);
					// The emptied source cell is reached later in the same upward pass, so a whole
					// column compacts in one call.
					src.piece = null;
				} else if (!blocked) {
					GamePiece gp = MakePiece (b, normalPiece, RandomColor ());
					// New pieces start stacked above the top row, one row higher for each spawn in
					// this column, so they fall in order.
					gp.thisPiece.transform.position = grid.GetPosition (x, boardHeight + spawned++) + new Vector3 (0, 0, -1);
					Drop (gp, b, 0);
				} else {
					continue;
				}
				moved = true;
			}
		}
		if (moved)
			return true;
		// Makes one diagonal slide per call, trying the upper-left first and then the upper-right;
		// dir 2 marks a piece coming from the left and 1 a piece from the right.
		for (int y = 0; y < boardHeight - 1; y++) {
			for (int x = 0; x < boardWidth; x++) {
				Board b = board [x, y];
				if (b.panel == null || !b.canHold || b.piece != null)
					continue;
				for (int dx = -1; dx <= 1; dx += 2) {
					Board a = GetBoard (x + dx, y + 1);
					if (a != null && a.piece != null && !a.piece.busy && a.panel.pnd.allowsGravity (a.panel)) {
						GamePiece gp = a.piece;
						a.piece = null;
						Drop (gp, b, dx < 0 ? 2 : 1);
						return true;
					}
				}
			}
		}
		return false;
	}

	void Drop (GamePiece gp, Board to, int dir) {
		to.SetPiece (gp);
		// falling stays set until Board.AnimationEffect clears it on landing, and Settle waits for
		// that.
		gp.falling = true;
		PieceDrop drop = gp.thisPiece.GetComponent<PieceDrop> ();
		drop.master = to;
		drop.init ();
		drop.UpdateTopos (to.position + new Vector3 (0, 0, -1), dir, to.arrayRef [0], to.arrayRef [1], gp);
	}

	bool CollectTreasures () {
		bool got = false;
		foreach (Board b in board) {
			// A treasure is collected when no cell lies below it in its column.
			if (b.piece != null && b.piece.pd == treasurePiece && !b.piece.busy && b.IsBottom ()) {
				JMFUtils.audioScript.playSound (PlayFx.TREASURECOLLECTED);
				animScript.doAnim (animType.TREASURECOLLECTED, b.arrayRef [0], b.arrayRef [1], Vector3.zero);
				wc.Collect (b.piece);
				b.RemovePiece ();
				got = true;
			}
		}
		return got;
	}

	// ---- 无步可走时洗牌 ----

	public bool HasPossibleMove () {
		// Tries every swap with the right and the upper neighbour: first the power combos without
		// executing them, then a trial swap of piece references that is undone right after
		// FindMatches.
		foreach (Board a in board) {
			foreach (Board b in new Board[] { GetBoard (a.arrayRef [0] + 1, a.arrayRef [1]), GetBoard (a.arrayRef [0], a.arrayRef [1] + 1) }) {
				if (b == null || !a.Switchable () || !b.Switchable ())
					continue;
				GamePiece pa = a.piece;
				if (pa.pd.powerMatched (a.arrayRef [0], a.arrayRef [1], b.arrayRef [0], b.arrayRef [1], false, pa.pd, b.piece.pd)
					|| b.piece.pd.powerMatched (b.arrayRef [0], b.arrayRef [1], a.arrayRef [0], a.arrayRef [1], false, b.piece.pd, pa.pd))
					return true;
				// Only the Board fields change here, not SetPiece, so masters and trackers stay as
				// they were.
				a.piece = b.piece;
				b.piece = pa;
				bool ok = FindMatches ().Count > 0;
				b.piece = a.piece;
				a.piece = pa;
				if (ok)
					return true;
			}
		}
		return false;
	}

	public void Shuffle () {
		// Only switchable matchable pieces are dealt again; all other pieces stay in place.
		List<GamePiece> pieces = new List<GamePiece> ();
		foreach (Board b in board) {
			if (b.Switchable () && b.piece.pd.isMatchable ())
				pieces.Add (b.piece);
		}
		JMFUtils.audioScript.playSound (PlayFx.PieceReset);
		animScript.doAnimOfPos (animType.NOMOREMOVES, transform.position);
		StartCoroutine (JMFUtils.AllGameTipUI.PopUpResetTween (2f));
		// Makes up to 100 deals and keeps the first with no ready match and at least one move;
		// otherwise the last deal stands.
		for (int tries = 0; tries < 100; tries++) {
			List<GamePiece> bag = new List<GamePiece> (pieces);
			foreach (Board b in board) {
				if (b.Switchable () && b.piece.pd.isMatchable ()) {
					// 先从不与左边、下边两个连成三个的棋子里随机取
					List<GamePiece> fit = bag.FindAll (gp => !SameAs (b, -1, 0, gp.slotNum) && !SameAs (b, 0, -1, gp.slotNum));
					// Falls back to any piece in the bag when none fits.
					GamePiece p = fit.Count > 0 ? fit [Random.Range (0, fit.Count)] : bag [Random.Range (0, bag.Count)];
					b.SetPiece (p);
					bag.Remove (p);
				}
			}
			if (FindMatches ().Count == 0 && HasPossibleMove ())
				break;
		}
		foreach (GamePiece gp in pieces) {
			// Drop motion is stopped before each piece tweens to its new cell.
			gp.thisPiece.GetComponent<PieceDrop> ().StopMove ();
			LeanTween.move (gp.thisPiece, gp.master.position + new Vector3 (0, 0, -1), gemSwitchSpeed * 2);
		}
	}

	// ---- 特殊块与面板调用的成员 ----

	public void OilySpread (int x, int y, int num) {
		// Turns the num basic panels nearest to (x, y) by grid distance into oil, so from (3,3)
		// the cells one step away go first. With fewer basic panels than num, all of them are
		// converted.
		List<Board> lst = new List<Board> ();
		foreach (Board b in board) {
			if (b.panel != null && b.panel.pnd == basicPanel)
				lst.Add (b);
		}
		lst.Sort ((p, q) => (Mathf.Abs (p.arrayRef [0] - x) + Mathf.Abs (p.arrayRef [1] - y)).CompareTo (Mathf.Abs (q.arrayRef [0] - x) + Mathf.Abs (q.arrayRef [1] - y)));
		for (int i = 0; i < num && i < lst.Count; i++) {
			SetPanel (lst [i], oilPanel, oilPanel.durability);
			animScript.doAnim (animType.OilOut, lst [i].arrayRef [0], lst [i].arrayRef [1], Vector3.zero);
		}
	}

	/// <summary>
	/// Marks a row (horizontal) or a column through pos whose next clears splash no neighbours.
	/// </summary>
	public void SetNoSplash (bool horizontal, int[] pos) {
		for (int i = 0, n = horizontal ? boardWidth : boardHeight; i < n; i++)
			(horizontal ? board [i, pos [1]] : board [pos [0], i]).noSplash = true;
	}

	public IEnumerator destroyInTime (int x, int y, float delay, int mScore) {
		// busy also covers the wait, so Settle does not act while delayed clears are pending.
		busy++;
		yield return new WaitForSeconds (delay);
		Board b = board [x, y];
		// A noSplash mark disables splash for this one clear and is reset afterwards.
		b.destroyPiece (mScore, !b.noSplash);
		b.noSplash = false;
		busy--;
	}

	/// <summary>
	/// Holds the board active while a broken piece plays its 0.3 s shrink in PieceDrop.
	/// </summary>
	public IEnumerator Breaking () {
		busy++;
		yield return new WaitForSeconds (0.3f);
		busy--;
	}

	public IEnumerator lockJustCreated (Board bd, float time) {
		// The piece is captured first, so its flag is reset even if the cell holds another piece
		// by then; bd must hold a piece.
		GamePiece gp = bd.piece;
		gp.justCreated = true;
		yield return new WaitForSeconds (time);
		gp.justCreated = false;
	}

	/// <summary>
	/// Slides the first piece onto the second and marks both; destroyAfter removes them at the end,
	/// otherwise the caller does through destroyMarked.
	/// </summary>
	public IEnumerator mergePieces (int posX1, int posY1, int posX2, int posY2, bool destroyAfter) {
		busy++;
		Board b1 = board [posX1, posY1], b2 = board [posX2, posY2];
		// Marked pieces skip performPower in destroyPiece.
		b1.piece.marked = true;
		b2.piece.marked = true;
		LeanTween.move (b1.piece.thisPiece, b2.piece.thisPiece.transform.position, gemSwitchSpeed);
		yield return new WaitForSeconds (gemSwitchSpeed);
		if (destroyAfter) {
			b1.destroyMarked ();
			b2.destroyMarked ();
		}
		// Waits one extra frame before busy drops.
		yield return null;
		busy--;
	}

	/// <summary>
	/// The broom sweeps every piece of the colour on bd, one after another at speed seconds each.
	/// </summary>
	public void BroomOneClear (Board bd, float speed) {
		int slot = bd.piece.slotNum;
		// The sweep animation is picked by colour, wrapping every six slots.
		animScript.doAnim ((animType)((int)animType.red_broomAni + slot % 6), bd.arrayRef [0], bd.arrayRef [1], Vector3.zero);
		int i = 0;
		foreach (Board b in board) {
			// Each matching piece, bd's own included, is cleared speed seconds after the previous
			// one: with 0.05 and six pieces, the clears fall at 0 to 0.25 s.
			if (b.piece != null && b.piece.slotNum == slot && b.piece.pd.isMatchable ())
				StartCoroutine (destroyInTime (b.arrayRef [0], b.arrayRef [1], speed * i++, 50));
		}
	}
}
