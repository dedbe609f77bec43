/*
 * Forwards a head button's click, with its userID, to sendVagor on a HeadLstMoveControl looked up
 * on the grandparent at each click.
 */
using UnityEngine;

public class HeadEvent : MonoBehaviour {
	public string userID;
	private HeadLstMoveControl headMoveContrl;
	public void MessageClick(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		headMoveContrl = transform.parent.parent.GetComponent<HeadLstMoveControl>();
		if(headMoveContrl != null){
			headMoveContrl.sendVagor(userID);
		}
	}
}
