using UnityEngine;

/// <summary>
/// The plain coloured piece: matches by colour and has no power.
/// </summary>
[AddComponentMenu("JMF/Pieces/NormalPiece")]
public class NormalPiece : PieceDefinition {
}
