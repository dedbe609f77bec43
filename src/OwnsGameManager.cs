/*
 * Level settings set in the inspector; the same object must also carry BoardLayout and
 * WinningConditions.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof(BoardLayout) )]
 [RequireComponent( typeof(WinningConditions) )]
public class OwnsGameManager : MonoBehaviour
{
    public int[] DropCardID;
    private int curDropCardNum;
    private int randomNum;
    /// <summary>
    /// The 1 to 6 range limits only the inspector slider, not values set from code.
    /// </summary>
    [Range(1, 6)] public int NumOfActiveType = 3;
    public bool NoMatchAtStart = true;
    public bool hasStartPiece = true;
    public int boardWidth = 4;
    public int boardHeight = 4;
    public int fishTorpedoTime = 60;
    public int EngineBreakMoveNum = 2;
    public int DropCardPbl = 10;
    public int MaxDropCardNum = 3;
	public float dropCardTime = 1f;
	public float stopTime = 0.65f;
	public List<int> StarScore = new List<int>();
	public List<int> AwardPropSuccess = new List<int>();
}
