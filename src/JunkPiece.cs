using UnityEngine;

/// <summary>
/// Junk: never matched, broken (and collected) by a match or a power beside it.
/// </summary>
[AddComponentMenu("JMF/Pieces/JunkPiece")]
public class JunkPiece : PieceDefinition {
	public override bool isMatchable () { return false; }
}
