/*
 * Turns tk2d UI touch events on a board panel into game actions: a press uses the hammer on this
 * cell when that prop is active, and a click relays the cell's coordinates.
 */
using UnityEngine;

public class PanelTracker : MonoBehaviour {
	private bool isBeingDragged;
	private Vector3 startTouch;

	private tk2dUIItem item;
	
	[HideInInspector]
	public GameManager gm = JMFUtils.gm;

	[HideInInspector]
	public int[] boardPosition = new int[2];
	
	private void OnEnable()
	{
		item = GetComponent<tk2dUIItem>();
		item.OnDown += downPressed;
		item.OnRelease += released;

		item.OnClick += clickAction;
	}

	private void OnDisable()
	{

		// Removing the handlers added in OnEnable keeps a later re-enable from subscribing them
		// twice.
		item.OnDown -= downPressed;
		item.OnRelease -= released;
		item.OnClick -= clickAction;
	}

	private void downPressed()
	{
		isBeingDragged = true;
		startTouch = Input.mousePosition;

		if (gm.PropMgr.curState == PropType.hammer) {
			gm.board[boardPosition[0], boardPosition[1]].UseHammer();
		}
		
	}
	
	private void released()
	{
		isBeingDragged = false;
	}
	
	private void clickAction()
	{
		JMFRelay.onPieceClick(boardPosition[0], boardPosition[1]);

	}
}
