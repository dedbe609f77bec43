/*
 * Forwards a row button's click to the registered FriendControlUI as a send request for userID.
 */
using UnityEngine;

public class FriendEvent : MonoBehaviour {
	public string userID;
	public void MessageClick(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		if(JMFUtils.friendControlUI != null){
			JMFUtils.friendControlUI.sendVagor(userID);
		}
	}
}
