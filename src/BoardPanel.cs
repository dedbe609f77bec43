using UnityEngine;

/// <summary>
/// The panel of a cell: its definition, what is left of it, and its objects (the clickable cell
/// and the skin on it).
/// </summary>
public class BoardPanel {
	public Board master;
	public PanelDefinition pnd;
	public GameObject cellObj;
	public GameObject panelObj;
	public int durability;
	public int EnineBreakTime;
	public int oilBreakNum;
}
