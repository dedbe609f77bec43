/*
 * Drives the start screen's login choice. Start registers itself in JMFUtils, hides both login
 * panels, then shows Login2 again for a previous login of none, tourist or QQLogin; for none or
 * tourist it also swaps the child button sprite.
 */
using UnityEngine;

public class GameStartMainUI : MonoBehaviour {
	GameObject login1;
	GameObject login2;
	GameObject login;
	// Use this for initialization
	void Start () {
	JMFUtils.startMain = this;
	login1=GameObject.Find("Login1");
	login2=GameObject.Find("Login2");
	login=GameObject.Find("Login");
	login1.SetActive(false);
	login2.SetActive(false);
		LoginInfo lfo	=JMFUtils.loginMgr.loginInfo;
		if (lfo.preLoginType == LoginType.none || lfo.preLoginType == LoginType.tourist) {
			login2.SetActive(true);
			login2.transform.FindChild("Login").GetComponent<tk2dSprite>().SetSprite("fish_login03");
		}else if (lfo.preLoginType == LoginType.QQLogin) {
			login2.SetActive(true);
		}
			
	}
	// 登录按钮
	public void LoginClick () {
		// This branches on loginMgr.preLoginType, not on the loginInfo field that Start reads.
		if (JMFUtils.loginMgr.preLoginType == LoginType.QQLogin) JMFUtils.loginMgr.QQLogin();
		else JMFUtils.loginMgr.TouristLogin();
	}
}
