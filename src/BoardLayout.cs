using UnityEngine;

/// <summary>
/// The level's cells, one string per row from the top: '.' plain, ' ' no cell, 'f' frost ('F' two
/// layers), 'o' oil, 's' shaded, 'h' shaded over the hidden picture, 'e' engine, 't' treasure, 'j' junk.
/// </summary>
public class BoardLayout : MonoBehaviour {
	public string[] rows = new string[0];

	public char GetCell (int x, int y) {
		int h = GetComponent<OwnsGameManager> ().boardHeight;
		int r = h - 1 - y;
		return r < rows.Length && x < rows [r].Length ? rows [r] [x] : '.';
	}
}
