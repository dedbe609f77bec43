using UnityEngine;

public class PopUpTips : MonoBehaviour {

	private Transform winFailUI;
	public bool isTps;

	// Use this for initialization
	void Start () {

		winFailUI = this.gameObject.transform.FindChild("propPopUpTip");

		if (winFailUI != null) {
			winFailUI.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// While shown, board moves are blocked; hiding re-enables them. Prop types other than the
	/// three listed leave all three panels as they were.
	/// </summary>
	public void SetPropTip(PropType type,bool ishow)
	{

		if (ishow) {
			JMFUtils.gm.canMove = false;
			winFailUI.gameObject.SetActive(true);
			
			Transform addMovesTr = winFailUI.FindChild("propTip/addMoves");
			Transform addTimeTr = winFailUI.FindChild("propTip/addTime"); 
			Transform fishReset = winFailUI.FindChild("propTip/fishReset"); 
			
			if(type == PropType.addTime)
			{
				addMovesTr.gameObject.SetActive(false);
				fishReset.gameObject.SetActive(false);
				addTimeTr.gameObject.SetActive(true);
			}
			else if (type == PropType.addMoves)
			{
				addMovesTr.gameObject.SetActive(true);
				fishReset.gameObject.SetActive(false);
				addTimeTr.gameObject.SetActive(false);
			}
			else if(type == PropType.fishReset)
			{
				addMovesTr.gameObject.SetActive(false);
				fishReset.gameObject.SetActive(true);
				addTimeTr.gameObject.SetActive(false);
			}
		}
		else
		{JMFUtils.gm.canMove = true;
			winFailUI.gameObject.SetActive(false);
		}
	}
}
