/*
 * Passes its stored day key to the sign-in panel when its button is clicked.
 */
using UnityEngine;

public class OneDaySignEvent : MonoBehaviour {
	private string num;
	// Use this for initialization
	public void Init(string num)
	{
		this.num = num;
	}
	
	public void OnClickSign()
	{
		JMFUtils.signUI.ClickSignBtn(num);
	}
}
