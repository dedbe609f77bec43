using UnityEngine;

/// <summary>
/// The board's grid in the world: cells of the given size centred on this object.
/// </summary>
public class VisualizedGrid : MonoBehaviour {
	public float size = 1f;

	public Vector3 GetPosition (int x, int y) {
		OwnsGameManager owns = GetComponent<OwnsGameManager> ();
		return transform.position + new Vector3 ((x - (owns.boardWidth - 1) * 0.5f) * size, (y - (owns.boardHeight - 1) * 0.5f) * size, 0);
	}
}
