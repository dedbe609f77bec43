/*
 * Row button that accepts its own MessageID through MessageControlUI.
 */
using UnityEngine;

public class MessageEvent : MonoBehaviour {

	public string MessageID;
	public void agreeClick(){
		if (JMFUtils.messageControlUI != null) {
			JMFUtils.messageControlUI.AcceptOneMessage (MessageID);
		}
	}
}
