/*
 * Drives a ranking window with a friend tab and a country tab, each shown as scrollable rows.
 * Opening it through SwitchFriendRank selects the friend tab; a tab handler clears the rows and
 * sends a request, the reply fills FriendsInfoLst or CountryInfoLst, and when its levelnbr field
 * is 0 InitData builds one row per entry under dragTransform and CalculateRange sets the scroll
 * bounds. Rows call back in: SelectFriend sets curSelectUserID for add and delete, and FriendEvent
 * triggers sendVagor, whose success marks the row. HandDrag and FingersSliding bound the list by
 * minPos and maxPos and share isbreakMove, so a new drag stops a running slide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FriendControlUI : MonoBehaviour {
	
	private GameObject friendWindow;
	private Transform friendWindowTr;
	private Transform OutPos;
	private Transform IntPos;
	public Transform OneFriend;
	public float tweenTime = 0.8f;
	private PackUIControl packUIControl;
	private Transform dragTransform;
	private GameObject dragGameObj;
	private bool isbreakMove = false;
	private List<Transform> TrLst = new List<Transform>();
	private Camera viewingCamera;
	/// <summary>
	/// Slide deceleration in units per second, subtracted from the slide speed every frame scaled
	/// by Time.deltaTime.
	/// </summary>
	private float accelerated = 5;
	public float maxFingerSpeed = 70;
	private Vector3 smoothTargetPos = Vector3.zero;
	private Vector3 smoothVelocity = Vector3.zero;
	public float smoothTime = 0.15f;
	private Vector3 minPos,maxPos,originPos;
	private Vector3 screenBottomWorldPos;
	private Vector3 screenTopWorldPos;
	/// <summary>
	/// Extra vertical space between rows, added to the row height transformH both when placing rows
	/// and when computing maxPos.
	/// </summary>
	public float gap = 3.5f;
	private string stageNum;
	private float curScreenW,curScreenH;
	private float transformH;
	private bool isFriendRank;
	private bool isCountryRank;
	private GameObject preFriendImg;
	private GameObject preCountryImg;
	private GameObject addFriendBtn;
	private GameObject delFriendBtn;
	private Transform curSelectTr;
	private Transform curSelectBg;
	private int userPos;
	public List<RelatInfo> FriendsInfoLst;
	public List<RelatInfo> CountryInfoLst;
	private int infoNum = 3;
	public string curSelectUserID = string.Empty;
	/// <summary>
	/// Ids whose send succeeded; InitData shows the check mark instead of the button for them, and
	/// Clear does not empty this list, so marks survive tab switches and closing the window.
	/// </summary>
	public List<string> sendedList = new List<string>();
	/// <summary>
	/// Registers this instance in JMFUtils so FriendEvent buttons on the rows can reach it.
	/// </summary>
	void Awake(){
		JMFUtils.friendControlUI = this;
	}

	void Start () {
		GameObject Friends = GameObject.Find("Friends");
		friendWindowTr = Friends.transform.FindChild("friendRankWindow");
		friendWindow = friendWindowTr.gameObject;
		OutPos = Friends.transform.FindChild("OutPos");
		IntPos = Friends.transform.FindChild("IntPos");
		dragTransform = friendWindowTr.FindChild("FriendLst");
		dragGameObj = dragTransform.gameObject;
		originPos = dragTransform.localPosition;
		viewingCamera = Camera.main;
		preFriendImg=friendWindowTr.FindChild("rankBtn/friendBtn/preImg").gameObject;
		preCountryImg=friendWindowTr.FindChild("rankBtn/countryBtn/preImg").gameObject;
		preFriendImg.SetActive(false);
		friendWindow.SetActive(false);
		addFriendBtn = friendWindowTr.FindChild("addFriendbtn").gameObject;
		delFriendBtn = friendWindowTr.FindChild("delFriendbtn").gameObject;
		FriendsInfoLst = new List<RelatInfo>();
		CountryInfoLst = new List<RelatInfo>();

	}

	/// <summary>
	/// The add collider is disabled, the delete collider enabled and the list position reset before
	/// the early return, so they apply even when the friend tab is already active; CountryBtnDown
	/// resets the position only after its early return.
	/// </summary>
	public void FriendBtnDown(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		addFriendBtn.GetComponent<BoxCollider>().enabled=false;
		delFriendBtn.GetComponent<BoxCollider>().enabled=true;
		dragTransform.localPosition = originPos;
		if(isFriendRank)
			return;
		preFriendImg.SetActive(false);
		preCountryImg.SetActive(true);
		isFriendRank=true;
		isCountryRank=false;
		if(FriendsInfoLst.Count == 0){
			foreach(RelatInfo info in JMFUtils.UserMgr.FriendsInfoLst){
				FriendsInfoLst.Add(info);
			}
		}
		// Requests the friend list from stage "0" with a count of 30; getFriendList starts by
		// clearing all rows and both lists.
		stageNum = "0";
		getFriendList(stageNum,30);

	}

	public void CountryBtnDown(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		addFriendBtn.GetComponent<BoxCollider>().enabled=true;
		delFriendBtn.GetComponent<BoxCollider>().enabled=false;
		if(isCountryRank)
			return;
		preFriendImg.SetActive(true);
		preCountryImg.SetActive(false);
		isFriendRank=false;
		isCountryRank=true;
		dragTransform.localPosition = originPos;
		stageNum = "0";
		getCountryList(stageNum,200);
	}

	/// <summary>
	/// Clears all rows and both lists, then asks for count entries from stage sn; CBcallback
	/// handles the reply.
	/// </summary>
	public void getCountryList(string sn,int count){
		Clear();
		ActionParam param = new ActionParam();
		param["StageNum"] = sn;
		param["FriendsLength"] = count;
		Net.Instance.Send (8302, CBcallback, param, true); 
	}

	private void CBcallback(ActionResult actionResult){
		if (null != actionResult) { 
			userPos = actionResult.Get<int>("userPos");
			int fLen = actionResult.Get<int>("Friendlength");
			// fLen, not the returned array length, bounds the loop, so a shorter Friendpack throws.
			ActionResult[] pack = actionResult.Get<ActionResult[]> ("Friendpack");
			for(int i = 0;i < fLen;i++){
				RelatInfo relatinfo = new RelatInfo();
				relatinfo.userId = pack[i].Get<string>("userId");
				relatinfo.nickname = pack[i].Get<string>("nickname");
				relatinfo.headImg = pack[i].Get<string>("headImg");
				relatinfo.userSource = pack[i].Get<string>("userSource");
				relatinfo.starNum = pack[i].Get<int>("starNum");
				relatinfo.scoreNum = pack[i].Get<int>("scoreNum");
				relatinfo.curLevel = pack[i].Get<int>("ReachLvl");
				CountryInfoLst.Add(relatinfo);
			}
			// Rows are built only when levelnbr is 0; other values leave the added entries in
			// CountryInfoLst without rows.
			int end = actionResult.Get<int>("levelnbr");
			if(end == 0){
				InitData(CountryInfoLst);
			}
		}
	}

	public void getFriendList(string sn,int count){
		Clear();
		ActionParam param = new ActionParam();
		param["StageNum"] = sn;
		param["FriendsLength"] = count;
		param["FriendList"] = string.Empty;
		Net.Instance.Send (8301, BBCallback, param, true);
	}

	/// <summary>
	/// Same parsing as CBcallback, but the entries go into FriendsInfoLst.
	/// </summary>
	private void BBCallback(ActionResult actionResult){
		if (null != actionResult) { 
			userPos = actionResult.Get<int>("userPos");
			int fLen = actionResult.Get<int>("Friendlength");
			ActionResult[] pack = actionResult.Get<ActionResult[]> ("Friendpack");
			for(int i = 0;i < fLen;i++){
				RelatInfo relatinfo = new RelatInfo();
				relatinfo.userId = pack[i].Get<string>("userId");
				relatinfo.nickname = pack[i].Get<string>("nickname");
				relatinfo.headImg = pack[i].Get<string>("headImg");
				relatinfo.userSource = pack[i].Get<string>("userSource");
				relatinfo.starNum = pack[i].Get<int>("starNum");
				relatinfo.scoreNum = pack[i].Get<int>("scoreNum");
				relatinfo.curLevel = pack[i].Get<int>("ReachLvl");
				FriendsInfoLst.Add(relatinfo);
			}
			int end = actionResult.Get<int>("levelnbr");
			if(end == 0){
				InitData(FriendsInfoLst);
			}
		}
	}
	/// <summary>
	/// Linear search returning the first entry whose userId equals userID, or null when userID is
	/// null or nothing matches.
	/// </summary>
	public RelatInfo getFriendInfoFromID(string userID,List<RelatInfo> infolist){
		if(userID != null){
			foreach(RelatInfo info in infolist){
				if(info.userId.Equals(userID)){
					return info;
				}
			}
		}
		return null;
	}
//del
	public void DelFriend(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		if(isFriendRank){
			if(curSelectUserID != null && curSelectUserID != JMFUtils.loginMgr.curUserID){
				ActionParam param = new ActionParam();
				param["FriendId"] = curSelectUserID;
				Net.Instance.Send (8604, DFcallback, param, true);
			}
		}else{
			string tiptext = "10016";
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tiptext),TipType.onlyString);
		}
	}

	private void DFcallback(ActionResult actionResult){
		if (null != actionResult) { 
			int delRet = actionResult.Get<int>("friendDelResult");
			if(delRet == 0){
				// The entry is looked up by curSelectUserID at reply time, so the removed entry is
				// whichever user is selected when the reply arrives.
				RelatInfo tempInfo = getFriendInfoFromID(curSelectUserID,FriendsInfoLst);
				// Only the row objects are cleared here (ClearRows), so FriendsInfoLst keeps its
				// remaining entries and the list is rebuilt from them, from its start position.
				FriendsInfoLst.Remove(tempInfo);
				ClearRows();
				dragTransform.localPosition = originPos;

				InitData(FriendsInfoLst);
				string tiptext = "10012";
				JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tiptext),TipType.onlyString);
			}else {
				Debug.Log("cannot delete selected frineds;");
				string tiptext = "10013";
				JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tiptext),TipType.onlyString);
			}
		}
	}
	//add
	public void AddFriend(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		if(isCountryRank){
			if(curSelectUserID != null && curSelectUserID != JMFUtils.loginMgr.curUserID){
				ActionParam param = new ActionParam();
				param["FromUserID"] = JMFUtils.loginMgr.curUserID;
				param["ToUserID"] = curSelectUserID;
				param["Title"] = "apply Friend from Server";
				param["Content"] = string.Empty;
				Net.Instance.Send (8603, AFcallback, param, true);
			}
		} else {
			string tiptext = "10017";
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tiptext),TipType.onlyString);
		}
	}

	private void AFcallback(ActionResult actionResult){
		if (null != actionResult) { 
			int addRet = actionResult.Get<int>("applyForFriendResult");
			if(addRet == 0){
				string tiptext = "10010";
				JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tiptext),TipType.onlyString);
			}
		}
	}

	/// <summary>
	/// Without the OneFriend template, or with an empty list, no rows are made and CalculateRange
	/// is not called, so the previous bounds remain.
	/// </summary>
	public void InitData(List<RelatInfo> infoLst){
		if(OneFriend == null)
			return;
		infoNum = infoLst.Count;
		if(infoNum == 0)
			return;
		for(int i = 0;i<infoNum;i++){
			Transform newTr = Instantiate(OneFriend) as Transform;
			// Row height comes from the first row's bg2 collider and is reused for every row; if
			// that collider is missing, transformH keeps its earlier value.
			if(i == 0){
				Transform bg = newTr.FindChild("bg2");
				BoxCollider col = bg.GetComponent<BoxCollider>();
				if(col != null)
					transformH =col.size.y;
			}
			RelatInfo info = infoLst[i];
			// The top three rows show a rank sprite, fish_list_007 to fish_list_009, and hide the
			// number; later rows show i+1, so index 3 shows 4.
			if(i < 3){
				string fish_list_00 = "fish_list_00" + (7+i).ToString();
				newTr.FindChild("NumImg").GetComponent<tk2dSprite>().SetSprite(fish_list_00);
				newTr.FindChild("Num").gameObject.SetActive(false);
			}else{
				newTr.FindChild("NumImg").gameObject.SetActive(false);
				newTr.FindChild("Num").GetComponent<tk2dTextMesh>().text = (i+1).ToString();
			}
			newTr.FindChild("scoreText").GetComponent<tk2dTextMesh>().text = info.starNum.ToString();
			if(info.nickname == string.Empty || info.nickname == "<unknown>"){
				newTr.FindChild("nametext").GetComponent<tk2dTextMesh>().text = "Game User";
			}else{
				newTr.FindChild("nametext").GetComponent<tk2dTextMesh>().text = info.nickname;
			}
			// headImg "0" to "3" pick head019 to head022; any other value, null included, falls
			// back to head023.
			if(info.headImg == "0"){
				newTr.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head019");
			}else if(info.headImg == "1"){
				newTr.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head020");
			}else if(info.headImg == "2"){
				newTr.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head021");
			}else if(info.headImg == "3"){
				newTr.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head022");
			}else{
				newTr.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head023");
			}
			newTr.FindChild("curLvl").GetComponent<tk2dTextMesh>().text = "第"+info.curLevel.ToString()+"关";
			// bg2's renderer is the selection highlight, kept hidden until SelectFriend turns it
			// on.
			newTr.FindChild("bg2").GetComponent<MeshRenderer>().enabled = false;
			newTr.FindChild("btn").GetComponent<FriendEvent>().userID = info.userId;
			newTr.FindChild("bg2").GetComponent<DragFriendRank>().userID = info.userId;
			// Friend rows show the send button unless the id is in sendedList, in which case the
			// check mark shows instead; country rows show neither, and the logged-in user's own
			// row never does.
			if(isFriendRank){
				if(!sendedList.Contains(info.userId)){
					newTr.FindChild("btn").gameObject.SetActive(true);
					newTr.FindChild("gou").gameObject.SetActive(false);
				}else{
					newTr.FindChild("btn").gameObject.SetActive(false);
					newTr.FindChild("gou").gameObject.SetActive(true);

				}
			}else{
				newTr.FindChild("btn").gameObject.SetActive(false);
				newTr.FindChild("gou").gameObject.SetActive(false);
			}
			if(info.userId == JMFUtils.loginMgr.curUserID){
				newTr.FindChild("nametext").GetComponent<tk2dTextMesh>().text = "我";
				newTr.FindChild("btn").gameObject.SetActive(false);
				newTr.FindChild("gou").gameObject.SetActive(false);
			}
			TrLst.Add(newTr);
			Vector3 piclocalPos = newTr.transform.localPosition;
			newTr.parent = dragTransform;
			// Rows stack downward from y 1.2 with a pitch of transformH + gap, keeping the x and z
			// read before reparenting; with transformH 2 and gap 3.5 the rows sit at 1.2, -4.3 and
			// -9.8.
			newTr.localPosition = new Vector3(piclocalPos.x,1.2f - i*(transformH+gap),piclocalPos.z);
		}
		CalculateRange();
	}

	/// <summary>
	/// SGcallback takes the id to mark from the reply, not from this call.
	/// </summary>
	public void sendVagor(string userID){
		ActionParam param = new ActionParam();
		param["FriendId"] = userID;
		Net.Instance.Send (8607, SGcallback, param, true); 
	}
	private void SGcallback(ActionResult actionResult){
		if (null != actionResult) { 
			int sendRet = actionResult.Get<int>("sendEnergyResult");
			if(sendRet == 0){
				Debug.Log("send successfully");
				string userID = actionResult.Get<string>("FriendId");
				updateMessageSts(userID);
			}else {
				Debug.Log("send failed");
			}
		} 
	}

	/// <summary>
	/// Looks the id up in the active tab's list, then marks only the first row carrying that id and
	/// records the id in sendedList.
	/// </summary>
	private void updateMessageSts(string FriendId){
		RelatInfo curInfo;
		if(isFriendRank){
			curInfo = getFriendInfoFromID(FriendId,FriendsInfoLst);
		}else{
			curInfo = getFriendInfoFromID(FriendId,CountryInfoLst);
		}
		// A reply for an id no longer in the active list (tab switched or window closed) marks no row.
		if(curInfo == null)
			return;
		foreach(Transform tr in TrLst){
			if(tr.FindChild("btn").GetComponent<FriendEvent>().userID == curInfo.userId){
				tr.FindChild("btn").gameObject.SetActive(false);
				tr.FindChild("gou").gameObject.SetActive(true);
				sendedList.Add(curInfo.userId);
				break;
			}
		}
	}

	/// <summary>
	/// Called by a row with its bg2 transform; only one highlight is on at a time because the
	/// previously selected bg is turned off first.
	/// </summary>
	public void SelectFriend(Transform tr,string userID){
		curSelectUserID = userID;
		if(curSelectBg != null){
			curSelectBg.GetComponent<MeshRenderer>().enabled = false;
		}
		tr.GetComponent<MeshRenderer>().enabled = true;
		curSelectBg = tr;
	}

	private void CalculateRange() {
		curScreenH = Screen.height;
		curScreenW = Screen.width;
		if (TrLst.Count < 0){
			return;
		}
		
		//calculate the distance of camera to picture
		float distance = dragTransform.position.z - viewingCamera.transform.position.z;
		//calculate useful screen's world coordinate
		screenTopWorldPos = viewingCamera.ScreenToWorldPoint (new Vector3 (curScreenW * 0.5f, curScreenH, distance));
		screenBottomWorldPos = viewingCamera.ScreenToWorldPoint ( new Vector3 (curScreenW * 0.5f, 0, distance));
		//max top,min bottom
		if(infoNum > 6){
			maxPos = dragTransform.localPosition + new Vector3 (0,transformH * (infoNum - 7)+(infoNum-6)*gap,0);
		}else{
			maxPos = dragTransform.localPosition;
		}
		// The lower bound is the position when the rows are built, originPos after a tab switch or
		// a delete.
		minPos = dragTransform.localPosition;
	}
	
	//switch friendRank windows's enable
	public void SwitchFriendRank(){
		// The window's current state picks the direction: opening places it at OutPos, selects the
		// friend tab and slides it to IntPos, while closing clears everything and slides it back
		// out.
		bool sw = friendWindow.activeSelf;
		JMFUtils.PopUpControl.PopUp (PopBlockType.normalWindow, !sw, 10f);
		if(!sw)
		{
			friendWindow.SetActive(true);
			FriendBtnDown();
			friendWindow.transform.position = OutPos.transform.position;
			StartCoroutine (MoveTween (IntPos.transform.position, sw));
		}else
		{
            JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
			Clear();
			// Both tab flags are reset so that the next open's FriendBtnDown passes its early
			// return and requests the list again.
			isFriendRank = false;
			isCountryRank = false;
			StartCoroutine (MoveTween (OutPos.transform.position, sw));
		}
	}
	//adjust the windows's eased transition effect
	private IEnumerator MoveTween( Vector3 to,bool sw)
	{
		// Opening tweens for 0.6 of tweenTime and waits the full tweenTime. Closing tweens for
		// 0.24 of it and waits 0.6, so with 0.8 that is 0.192 s and 0.48 s, after which the window
		// is hidden and the popup closed.
		float twtime = tweenTime;
		// Tweens still running on the window are paused before the new one starts.
		LeanTween.pause (friendWindow);
		if (!sw) {
			JMFUtils.NorMalWindowTween(friendWindow, to, twtime*0.6f, true);
		}else {
			twtime = tweenTime*0.6f;
			JMFUtils.NorMalWindowTween(friendWindow, to, twtime * 0.4f, false);
		}
		yield return new WaitForSeconds (twtime);
		if(sw)
		{
			friendWindow.SetActive (!sw);
			JMFUtils.PopUpControl.ClosePopUp ();
		}
	}

	//use drag to control list's movement
	public void HandDrag(Vector3 tgpos){
		//stop slideControl
		isbreakMove = true;
		//calculate tagposition distance at current dragTransform
		Vector3 disPos = tgpos - dragTransform.position;
		//maxpos and minpos are local positions, so the target is compared in the parent's space
		Vector3 localTgPos = dragTransform.parent.InverseTransformPoint(tgpos);
		//prevent dragTransform from moving over positon of maxpos or minpos
		if ((localTgPos.y > maxPos.y && disPos.y>0) || (localTgPos.y < minPos.y && disPos.y<0)) {
			return;
		}
		Vector3 currentPos = Vector3.zero;
		// Only the world y follows the target while x and z stay; a target past a bound is still
		// taken when it moves back toward the range.
		currentPos = new Vector3 (dragTransform.position.x, tgpos.y, dragTransform.position.z);
		dragTransform.position = currentPos;
	}

	//use slideControl to control list's moement when slide finger on screen and it demises gradually
	public IEnumerator FingersSliding(float speed){
		//start slideControl
		isbreakMove = false;
		//calculate movement direction from current speed
		int dir = speed >0 ? 1 : -1;
		//limit speed in the range of maxspeed 
		float curspeed = Mathf.Abs (speed);
		if (curspeed > maxFingerSpeed) {
			curspeed = maxFingerSpeed;
		}
		// Each frame moves the list first and checks for a stop afterwards, so a slide broken by
		// HandDrag still moves one more step; the loop also ends once the list is more than 2
		// units past a bound.
		while(true){	
			dragTransform.Translate(Vector3.up*dir*curspeed*Time.deltaTime);
			if(curspeed <= 0 || isbreakMove){
				//stop slideControl
				isbreakMove = false;
				break;
			}
			if(dragTransform.localPosition.y > maxPos.y+2||dragTransform.localPosition.y<minPos.y-2){
				break;
			}
			//decrease speed gradually 
			curspeed -= accelerated*Time.deltaTime;
			yield return 0;
		}
		
		Vector3 toPos = Vector3.zero;
		// After any stop, a list left past a bound is tweened back to it over 0.3 seconds; inside
		// the range it stays where it stopped.
		if(dragTransform.localPosition.y < minPos.y){
			StartCoroutine (AdjustOutSidePos (minPos));
		}else if(dragTransform.localPosition.y > maxPos.y){
			StartCoroutine (AdjustOutSidePos (maxPos));
		} 
	}

	//eased transition effect that ajdust list's position to stay in the corret range of the list 
	private IEnumerator AdjustOutSidePos(Vector3 toPos){
		LeanTween.moveLocal(dragGameObj,toPos,0.3f);
		yield return new WaitForSeconds (0.3f);
	}

	/// <summary>
	/// Destroys every row and empties both info lists; sendedList is left untouched.
	/// </summary>
	private void Clear(){
		foreach(Transform tr in TrLst){
			Destroy(tr.gameObject);
		}
		TrLst.Clear();
		FriendsInfoLst.Clear();
		CountryInfoLst.Clear();
		// The selected row is gone with them, so add and delete wait for a new selection.
		curSelectUserID = null;

	}

	private void ClearRows(){
		foreach(Transform tr in TrLst){
			Destroy(tr.gameObject);
		}
		TrLst.Clear();
	}

}
