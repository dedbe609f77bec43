/*
 * Base for cell kinds. Each virtual method gives the answer for a plain cell: pieces fall, match,
 * swap, break, can be taken and refilled, the cell is not solid, and hits and splashes do nothing.
 * Subclasses such as ShadedPanel override only what differs.
 */
using UnityEngine;

/// <summary>
/// A kind of cell; the board asks it whether its pieces move, match and break.
/// </summary>
public class PanelDefinition : MonoBehaviour
{
    public GameObject[] skin;
    public int durability = 1;

    public virtual void onGameStart(Board board) { }
    public virtual void onPanelCreate(BoardPanel bp) { }
    public virtual void onPlayerMove() { }
    /// <summary>
    /// Returns whether the hit was taken; the base cell takes none.
    /// </summary>
    public virtual bool gotHit(BoardPanel bp) { return false; }
    public virtual bool splashDamage(BoardPanel bp) { return false; }
    public virtual bool allowsGravity(BoardPanel bp) { return true; }
    public virtual bool isMatchable(BoardPanel bp) { return true; }
    public virtual bool isSwitchable(BoardPanel bp) { return true; }
    public virtual bool isDestructible(BoardPanel bp) { return true; }
    public virtual bool isStealable(BoardPanel bp) { return true; }
    public virtual bool isFillable(BoardPanel bp) { return true; }
    public virtual bool isSolid(BoardPanel bp) { return false; }
    public virtual void playAudioVisuals(BoardPanel bp) { }
}
