/*
 * Plain data holders: MessageInfo is one mail row built from server fields, with handleFlag 1
 * meaning handled. LoginInfo keeps the previous login type and tourist credentials.
 */
using UnityEngine;
using System;

public class MessageInfo {
	public string MessageID;
	public string MessageType;
	public string MessageTitle;
	public string MessageContent;
	public string FromUserID;
	public string headImg;
	public string FromUserName;
	public int curLevel;
	public DateTime SendDate;
	public int handleFlag;

}

[Serializable]
public class LoginInfo{
	public string preLoginUserID;
	public LoginType preLoginType;
	public string touristPid;
	public string touristPwd;
}
