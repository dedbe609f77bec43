/*
 * Shows or hides a child prop-explanation panel and toggles board input with it. Showing enables
 * one of addTime, addMoves or fishReset and sets gm.canMove false; hiding sets canMove true.
 */
using UnityEngine;

public class PopUpTips : MonoBehaviour {

	private Transform propPopUpTip;
	public bool isTps;

	// Use this for initialization
	void Start () {

		// SetPropTip requires this child to exist and be found here before its first call.
		propPopUpTip = this.gameObject.transform.FindChild("propPopUpTip");

		if (propPopUpTip != null) {
			propPopUpTip.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void SetPropTip(PropType type,bool ishow)
	{

		if (ishow) {
			JMFUtils.gm.canMove = false;
			propPopUpTip.gameObject.SetActive(true);
			
			Transform addMovesTr = propPopUpTip.FindChild("propTip/addMoves");
			Transform addTimeTr = propPopUpTip.FindChild("propTip/addTime"); 
			Transform fishReset = propPopUpTip.FindChild("propTip/fishReset"); 
			
			// Any other PropType still shows the panel and blocks movement but leaves the three
			// entries as they were.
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
			propPopUpTip.gameObject.SetActive(false);
		}
	}
}
