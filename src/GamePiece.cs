using UnityEngine;

/// <summary>
/// A piece on the board: its kind, its colour (slotNum) and its object.
/// </summary>
public class GamePiece {
	public Board master;
	public PieceDefinition pd;
	public GameObject thisPiece;
	public int slotNum;
	public bool falling;
	public bool destroying;
	public bool justCreated;
	public bool marked;

	public bool busy { get { return falling || destroying; } }

	public Vector3 position { get { return master.position + new Vector3 (0, 0, -1); } }
}
