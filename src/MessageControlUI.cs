/*
 * Runs the message inbox popup. SwitchMessageRank opens or closes the window. After each server
 * fetch it either builds one row per message under the scroll list, or destroys the rows and
 * recounts pending messages for the badge. Accept actions collect unhandled messages into
 * sendMessageList and send their IDs. The reply marks them handled and swaps each row's button for
 * a check mark. HandDrag and FingersSliding scroll the list within minPos and maxPos from
 * CalculateRange. MessageList, TrLst, infoNum and messageHandleType are shared across these calls,
 * so the row build must finish before status updates can find rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MessageControlUI : MonoBehaviour {
	GameObject messageWindow;
	Transform messageWindowTr;
	Transform OutPos;
	Transform IntPos;
	public Transform oneMessage;
	PackUIControl packUIControl;
	Transform dragTransform;
	GameObject dragGameObj;
	/// <summary>
	/// Row transforms in creation order; updateMessageStatus searches it by MessageID and Clear
	/// destroys and empties it.
	/// </summary>
	List<Transform> TrLst=new List<Transform>();
	public float tweenTime=0.8f;
	//articulation animation paramanter
	//----------------start----------------
	private float accelerated=5.0f;
	public float maxFingerSpeed=70.0f;
	private string messageHandleType;
	/// <summary>
	/// Set by HandDrag so a running FingersSliding loop stops on its next frame.
	/// </summary>
	private bool isbreakMove;
	private Camera viewingCamera;
	/// <summary>
	/// Scroll bounds in dragTransform's local space, set by CalculateRange.
	/// </summary>
	private Vector3 minPos;
	private Vector3 maxPos;
	private Vector3 originPos;
	private Vector3 screenBottomWorldPos;
	private Vector3 screenTopWorldPos;
	private Vector3 smoothTargetPos=Vector3.zero;
	private Vector3 smoothVelocity=Vector3.zero;
	private string stageNum;
	public float smoothTime=0.15f;
	public float gap=3.5f;
	private float curScreenW;
	private float curScreenH;
	/// <summary>
	/// Row height, read from the first row's bg2 BoxCollider in InitMessage.
	/// </summary>
	private float transformH;
	private int infoNum=3;
	/// <summary>
	/// Count of rows still showing the accept button, shown on the badge when the window closes.
	/// </summary>
	private int unhandleMessageNbr;
	private bool isFriendRank;
	private bool isCountryRank;
	//----------------end---------------

	//UI data
	//---------------start--------------
	public string curSelectMessageID;

	Transform curSelectTr;
	Transform curSelectBg;
	private int userPos;

	public List<MessageInfo> MessageList;
	public List<MessageInfo> sendMessageList;
	public List<MessageInfo> returnMessageList;
	//------------------end--------------
	void Awake(){
		JMFUtils.messageControlUI=this;
	}
	// Use this for initialization
	void Start () {


		GameObject windowObj = GameObject.Find ("Messages");
		messageWindowTr = windowObj.transform.FindChild("MessageWindow");
		messageWindow = messageWindowTr.gameObject;

		OutPos=windowObj.transform.FindChild("OutPos");
		IntPos=windowObj.transform.FindChild("IntPos");
		dragTransform=messageWindowTr.FindChild("MessageLst");
		dragGameObj=dragTransform.gameObject;
		originPos=dragTransform.localPosition;
		viewingCamera = Camera.main;

		messageWindow.SetActive (false);
		MessageList = new List<MessageInfo>();
		sendMessageList = new List<MessageInfo> ();
		returnMessageList=new List<MessageInfo> ();
	}


	/// <summary>
	/// Agrees to every message whose handleFlag is not 1, with scope "All"; sends nothing when none
	/// are pending.
	/// </summary>
	public void AcceptBtnDown()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		messageHandleType="agree";
		gethandleMessageList (0);
		if (sendMessageList.Count != 0) {
			SendMessagehandle (messageHandleType,"All");
		}
	}
	
	public void ignoreBtnDown()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		messageHandleType="ignore";
		gethandleMessageList (0);
		if (sendMessageList.Count != 0) {
			SendMessagehandle (messageHandleType,"All");
		}
	}

	/// <summary>
	/// Called from a row's MessageEvent; it overwrites the current selection with mid before
	/// collecting that one message.
	/// </summary>
	public void AcceptOneMessage(string mid){
		messageHandleType = "agree";
		curSelectMessageID = mid;
		gethandleMessageList (1);
		if (sendMessageList.Count != 0) {
			SendMessagehandle (messageHandleType,"Friend");
		}
	}


	public void SendMessagehandle(string actionType,string scope){
		// Clearing the delegate before adding keeps payErrorBack as its only handler, however
		// often this runs.
		JMFUtils.transAtionBack=null;
		JMFUtils.transAtionBack+=JMFUtils.shopDataMgr.payErrorBack;
		ActionParam ap = new ActionParam();
		ap["HandleType"] = actionType;
		ap["MailType"] =string.Empty;
		ap["HandleScore"] =scope;
		// The IDs go out as a JSON array string, e.g. two messages give ["a","b"].
		StringWriter tempStringWriter = new StringWriter();
		JsonWriter tempWriter = new JsonWriter(tempStringWriter);
		tempWriter.WriteArrayStart();
		foreach(MessageInfo mif in sendMessageList){
			tempWriter.Write(mif.MessageID);
		}
		tempWriter.WriteArrayEnd();
		ap["JsonMailId"] =tempStringWriter.GetStringBuilder().ToString();
		Net.Instance.Send(8502, handleCallback, ap, true);
	}

	/// <summary>
	/// Flag 0 takes all of MessageList, any other value only curSelectMessageID; either way only
	/// messages with handleFlag other than 1 are kept.
	/// </summary>
	public void gethandleMessageList(int flag){
		sendMessageList.Clear ();
		returnMessageList.Clear ();
		if (flag == 0) {
			foreach(MessageInfo temMsgInfo in MessageList){
				if(temMsgInfo.handleFlag!=1){
					sendMessageList.Add(temMsgInfo);
				}
			}
		} else {
			MessageInfo message=getMessageInfoFromID(curSelectMessageID,MessageList);
			if (message != null) {
				if (message.handleFlag!=1){
					sendMessageList.Add(message);
				}
			}
		}
	}

	/// <summary>
	/// Every MailID in the reply is looked up in MessageList and marked 1. An agreed Energy message
	/// adds one vigor. A null reply changes nothing.
	/// </summary>
	void handleCallback(ActionResult actionResult){
		if (actionResult != null) {
			int itemlength = actionResult.Get <int > ("MailLength");
			ActionResult[] mailPack = actionResult.Get<ActionResult[]>("MailPack");
			for(int i=0;i<itemlength;i++){
				MessageInfo messageInfo=new MessageInfo();
				messageInfo.MessageID=mailPack[i].Get<string>("MailID");
				messageInfo=getMessageInfoFromID(messageInfo.MessageID,MessageList);
				messageInfo.handleFlag=1;
				if (messageInfo.MessageType=="Energy" && messageHandleType.Equals("agree"))
				{
					JMFUtils.UserMgr.UpdateVigorNum(1, true);
				}
				returnMessageList.Add(messageInfo);
			}
			
			updateMessageStatus(returnMessageList);
			
		}else{}
	}

	/// <summary>
	/// Does nothing without a row prefab or with an empty list; otherwise counts every message as
	/// unhandled, whatever its handleFlag.
	/// </summary>
	public void InitMessage(List<MessageInfo> infoLst){

		if(oneMessage==null) return;
		infoNum=infoLst.Count;
		if(infoNum==0) return;
		unhandleMessageNbr=infoNum;
		for(int i=0;i<infoNum;i++){
			Transform messageTR=(Transform)Instantiate(oneMessage);
			
			if(i==0){
				Transform bg=messageTR.FindChild("bg2");
				BoxCollider bgc=bg.GetComponent<BoxCollider>();
				if(bgc!=null){
					transformH=bgc.size.y;
				}
			}
			
			//依次下沉
			MessageInfo temMsgInfo=infoLst[i];
			// Rows are numbered from 1 for display.
			messageTR.FindChild("Num").GetComponent<tk2dTextMesh>().text=(i+1).ToString();
			if(temMsgInfo.MessageType=="System"){
				messageTR.FindChild("MessageText").GetComponent<tk2dTextMesh>().text="系统公告";
			}else if(temMsgInfo.MessageType=="Friend"){
				messageTR.FindChild("MessageText").GetComponent<tk2dTextMesh>().text="好友申请";
			}else if(temMsgInfo.MessageType=="Energy"){
				messageTR.FindChild("MessageText").GetComponent<tk2dTextMesh>().text="体力赠送";
			}else if(temMsgInfo.MessageType == "Chat"){
			    messageTR.FindChild("MessageText").GetComponent<tk2dTextMesh>().text="玩家交流";
			}else
			{
				messageTR.FindChild("MessageText").GetComponent<tk2dTextMesh>().text="推广活动";
			}
			if(temMsgInfo.FromUserName==string.Empty || temMsgInfo.FromUserName=="<unknown>"){
				messageTR.FindChild("nametext").GetComponent<tk2dTextMesh>().text="Game User";
			}else{
				messageTR.FindChild("nametext").GetComponent<tk2dTextMesh>().text=temMsgInfo.FromUserName;
			}
			if(temMsgInfo.headImg=="0"){
				messageTR.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head019");
			}else if(temMsgInfo.headImg=="1"){
				messageTR.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head020");
			}else if(temMsgInfo.headImg=="2"){
				messageTR.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head021");
			}else if(temMsgInfo.headImg=="3"){
				messageTR.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head022");
			}else{
				messageTR.FindChild("headImg").GetComponent<tk2dSprite>().SetSprite("head023");
			}
			messageTR.FindChild("curLvl").GetComponent<tk2dTextMesh>().text="第"+temMsgInfo.curLevel+"关";
			// The highlight starts hidden; SelectMessage turns it on for the chosen row.
			messageTR.FindChild("bg2").GetComponent<MeshRenderer>().enabled=false;
			messageTR.FindChild("agreebtn").GetComponent<MessageEvent>().MessageID=temMsgInfo.MessageID;
			messageTR.FindChild("bg2").GetComponent<DragMessageLst>().MessageID=temMsgInfo.MessageID;

			// Only handleFlag 0 shows the accept button; any other value shows the check mark
			// instead.
			if(temMsgInfo.handleFlag==0){
				messageTR.FindChild("agreebtn").gameObject.SetActive(true);
				messageTR.FindChild("gou").gameObject.SetActive(false);
			}else{
				messageTR.FindChild("agreebtn").gameObject.SetActive(false);
				messageTR.FindChild("gou").gameObject.SetActive(true);
			}
			TrLst.Add(messageTR.transform);
			Vector3 prepos=messageTR.transform.localPosition;
			messageTR.parent=dragTransform;
			// Rows stack downward: with transformH 2 and gap 3.5, rows sit at y -1.5, -7 and
			// -12.5.
			messageTR.localPosition=new Vector3(prepos.x,-1.5f-i*(transformH+gap),prepos.z);
			
		}

		// Must run after infoNum and transformH are set above, since the bounds depend on both.
		CalculateRange();

	}

	/// <summary>
	/// Linear search returning the first message with the ID, or null for a null ID or no match.
	/// </summary>
	MessageInfo getMessageInfoFromID(string MessageId,List<MessageInfo> infolist){
		if (MessageId != null) {
			foreach (MessageInfo mifi in infolist) {
				if(mifi.MessageID.Equals(MessageId)){
					return mifi;
				}
			}
		}
		return null;
	}

	public void updateMessageStatus(List<MessageInfo> infoLst){
		infoNum=infoLst.Count;
		if(infoNum==0) return;
		// Each message updates only the first row holding its ID; the unhandled count never drops
		// below zero.
		for(int i=0;i<infoNum;i++){
			MessageInfo temMsgInfo=infoLst[i];
			foreach(Transform tr in TrLst){
					if(tr.FindChild("agreebtn").GetComponent<MessageEvent>().MessageID==temMsgInfo.MessageID){
						tr.FindChild("agreebtn").gameObject.SetActive(false);
						tr.FindChild("gou").gameObject.SetActive(true);
						//剩余未处理态数量
						if(unhandleMessageNbr>0){
							unhandleMessageNbr--;
						}
						break;
					}
			}
		}
	}
	
	//Dialog with tr select

	public void SelectMessage(Transform tr,string MessageID){
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		curSelectMessageID=MessageID;
		// Hiding the previous highlight keeps at most one row lit.
		if(curSelectBg!=null) curSelectBg.GetComponent<MeshRenderer>().enabled=false;
		tr.GetComponent<MeshRenderer>().enabled=true;
		curSelectBg=tr;
		

	}





	//计算排行榜允许翻滚的区间
	//-------------start---------------
	void CalculateRange(){
		curScreenH=Screen.height;
		curScreenW=Screen.width;

		if (TrLst.Count < 0) {
			return;
		}

	    // The camera-to-list z distance makes ScreenToWorldPoint land on the list's plane.
	    float distance=dragTransform.position.z - viewingCamera.transform.position.z;
		screenTopWorldPos=viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW*0.5f,curScreenH,distance));
		screenBottomWorldPos=viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW*0.5f,0,distance));

		// Three rows or fewer cannot scroll. For five rows with transformH 2 and gap 3.5, maxPos
		// rises 2·1 + 2·3.5 = 9 above the current position.
		if(infoNum>3){
			maxPos=dragTransform.localPosition+new Vector3(0,transformH*(infoNum-4)+(infoNum-3)*gap,0);
		}else{
			maxPos=dragTransform.localPosition;
		}
		minPos=dragTransform.localPosition;
	}

	//-----------------end------------



	public void SwitchMessageRank(){

		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		bool isOpen=messageWindow.activeSelf;
		// isOpen is the state before the toggle, so the popup opens when the window was hidden.
		JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow,!isOpen,10);
		if (!isOpen) {
			messageWindow.SetActive(true);
			// Resetting to originPos first makes the bounds that InitMessage computes start from
			// the unscrolled position.
			dragTransform.localPosition=originPos;
			messageWindow.transform.position=OutPos.transform.position;
			StartCoroutine(MoveTween(IntPos.transform.position,isOpen));
			// Rows are built only once the fetch answers; a null reply leaves the window open and
			// empty.
			UpdateMailDataFromService(delegate() {
				MessageList=JMFUtils.UserMgr.MessageInfoLst;
				InitMessage(MessageList);
			});
		} else {
			StartCoroutine(MoveTween(OutPos.transform.position,isOpen));
			// On close the rows are destroyed, and the badge shows how many fetched messages still
			// have handleFlag 0.
			UpdateMailDataFromService(delegate() {
				Clear();
				unhandleMessageNbr=0;
				foreach (MessageInfo MinfromServ in MessageList)
				{
					if (MinfromServ.handleFlag==0)
					{
						unhandleMessageNbr++;
					}
				}
				JMFUtils.userUI.setMessageTips(unhandleMessageNbr);
			});
		}
	}
	
	/// <summary>
	/// Rebuilds UserMgr.MessageInfoLst from the reply before running ContinueAction. New entries
	/// keep the default handleFlag of 0, so all of them count as pending. The badge is updated per
	/// entry, so an empty reply leaves it unchanged. A null reply skips ContinueAction.
	/// </summary>
	void UpdateMailDataFromService(System.Action ContinueAction){
		CheckServiceMail (delegate(ActionResult result){
			if (result != null) {
				int itemlength = result.Get <int> ("MailLength");
				ActionResult[] mailPack = result.Get<ActionResult[]>("MailPack");
				JMFUtils.UserMgr.MessageInfoLst.Clear();
					
				for (int i = 0; i < itemlength; i++) {
					MessageInfo messageInfo=new MessageInfo();
					messageInfo.MessageID = mailPack[i].Get<string>("MailID");
					messageInfo.MessageType = mailPack[i].Get<string>("MailType");
					messageInfo.MessageTitle =mailPack[i].Get<string>("Title");
					messageInfo.MessageContent =mailPack[i].Get<string>("Content");
					messageInfo.FromUserID =mailPack[i].Get<string>("FromUserID");
					messageInfo.FromUserName =mailPack[i].Get<string>("FromUserName");
					messageInfo.SendDate =mailPack[i].Get<System.DateTime>("SendDate");
					messageInfo.headImg=mailPack[i].Get<string>("headImg");
					messageInfo.curLevel=mailPack[i].Get<int>("ReachLvl");
					JMFUtils.UserMgr.MessageInfoLst.Add(messageInfo);
					JMFUtils.userUI.setMessageTips(JMFUtils.UserMgr.MessageInfoLst.Count);
				}
				ContinueAction();
			}
		});
	}

	/// <summary>
	/// Sends request 8501 with no parameters; the reply goes to callback.
	/// </summary>
	void CheckServiceMail(System.Action<ActionResult> callback){
		Net.Instance.Send(8501, callback, null, true);
	}

	/// <summary>
	/// sw true means closing. With tweenTime 0.8, opening tweens for 0.48 s and waits 0.8 s.
	/// Closing tweens for 0.192 s and waits 0.48 s, then hides the window and closes the popup.
	/// </summary>
	IEnumerator MoveTween(Vector3 to,bool sw){
		float twtime=tweenTime;
		// Pausing first stops a still-running open or close tween from fighting the new one.
		LeanTween.pause (messageWindow);
		if (!sw) {
			JMFUtils.NorMalWindowTween (messageWindow, to, (twtime*0.6f), true);
		}else{
			twtime=tweenTime*0.6f;
			JMFUtils.NorMalWindowTween (messageWindow, to, (twtime*0.4f), false);
		}
		yield return new WaitForSeconds(twtime);
		if (sw) {
			messageWindow.SetActive (!sw);
			JMFUtils.PopUpControl.ClosePopUp();
		}

	}
	
	
	/// <summary>
	/// Stops any fling, then refuses a move that would go further past a bound in the same
	/// direction. A move back toward the range is still allowed. Only world y changes.
	/// </summary>
	public void HandDrag(Vector3 tgpos){
		isbreakMove = true;
		Vector3 distince = tgpos - dragTransform.position;
		//maxPos和minPos是本地坐标，目标点先转换到父节点空间再比较
		Vector3 localTgPos = dragTransform.parent.InverseTransformPoint(tgpos);
		if ((localTgPos.y > maxPos.y && distince.y >0) || (localTgPos.y < minPos.y&& distince.y <0)) return;
		//在世界坐标中拖动
		dragTransform.position = new Vector3(dragTransform.position.x, tgpos.y, dragTransform.position.z);
	}

	
	/// <summary>
	/// Moves the list each frame by the clamped speed, then lowers it by accelerated × deltaTime;
	/// at 70 and 5 the glide lasts about 14 s. The loop ends when speed reaches zero, HandDrag
	/// interrupts, or the list passes a bound by over 2 units. A list left outside the range then
	/// springs back.
	/// </summary>
	public IEnumerator FingersSliding(float speed)
	{
		isbreakMove=false;
		int dir=speed> 0?1:-1;
		float curspeed=Mathf.Abs(speed);
		if (curspeed > maxFingerSpeed) {
			curspeed=maxFingerSpeed;
		}
		while (true) {
			dragTransform.Translate(Vector3.up*dir*(curspeed)*Time.deltaTime);
			if(curspeed<=0 ||isbreakMove){
				isbreakMove=false;
				break;
			}
			if(dragTransform.localPosition.y>maxPos.y+2 ||dragTransform.localPosition.y<minPos.y-2){
				break;
			}
			curspeed-=accelerated * Time.deltaTime;
			yield return 0;
		}
		if (dragTransform.localPosition.y < minPos.y) {
			StartCoroutine(AdjustOutSidePos(minPos));
		}else if(dragTransform.localPosition.y>maxPos.y){
			StartCoroutine(AdjustOutSidePos(maxPos));
		}
	}
	
	/// <summary>
	/// Tweens the list to the bound over 0.3 s and waits the same time.
	/// </summary>
	IEnumerator AdjustOutSidePos(Vector3 toPos){

		LeanTween.moveLocal(dragGameObj,toPos,0.3f);
		yield return new WaitForSeconds(0.3f);
	}
	void Clear(){
		foreach(Transform tf in TrLst){
			Destroy(tf.gameObject);
		}
		TrLst.Clear();
	}
}
