using UnityEngine;

/// <summary>
/// A treasure: never matched nor broken, collected when it reaches the bottom of its column.
/// </summary>
[AddComponentMenu("JMF/Pieces/TreasurePiece")]
public class TreasurePiece : PieceDefinition {
	public override bool isMatchable () { return false; }
	public override bool isDestructible () { return false; }
}
