/*
 * Keeps the player's daily sign-in state, exchanges it with the server and grants the reward for
 * each signed day. InitSign restores saved fields from a SignInfo and CheckSign then keeps or
 * resets the streak from whole days since the last sign-in; GetSaveData builds the SignInfo to
 * store. OpenSign shows the panel and queries action 8001; StartSignIN sends action 8002, and on
 * success SignInCallback grants the reward for the current count through SignAward before
 * incrementing it. Rewards come from signDataDc by day index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 签到管理器
/// </summary>
public class SignInManager{
	
	public int SignSts;//签到状态
	
	public string SignDate;//签到日期
	
	public string LastSignInDate;// 本轮开始签到日期 与服务器交互使用
	
	public string InitSignInDate;//首次开始签到日期
	
	public int SignInCnt;//签到次数
	
	/// <summary>
	/// Copy of SignInCnt taken when a sign-in request is sent; set back to -1 on reply or error.
	/// </summary>
	public int bSignInCnt = -1;//备份当前签到次数
	
	public double preSignTotalDay;//上次签到的时间点，到公元初年所用的累计天数
	
	public OrderInfo orderInfo;
	
	/// <summary>
	/// Keyed by OneSignData.id; GetSignData looks up by day index, so ids must be the day numbers
	/// from 0 upward.
	/// </summary>
	public Dictionary<int, OneSignData> signDataDc = new Dictionary<int, OneSignData>();
	
	/// <summary>
	/// Once set, OpenSign skips the server query.
	/// </summary>
	public bool todaySign;

	public void InitData(List<OneSignData> sgLst)
	{
		foreach (OneSignData info in sgLst) {
			// Dictionary.Add throws on a repeated id, so each reward row needs a distinct id.
			signDataDc.Add(info.id, info);
		}
	}
	/// <summary>
	/// 签到数据初始化
	/// </summary>
	/// <param name="data">Data.</param>
	public void InitSign(SignInfo data)
	{
		if(data != null)
		{
			SignSts = data.SignSts;
			SignDate = data.SignDate;
			LastSignInDate = data.LastSignInDate;
			InitSignInDate = data.InitSignInDate;
			SignInCnt = data.SignInCnt;
			bSignInCnt = data.bSignInCnt;
			preSignTotalDay = data.preSignTotalDay;
			CheckSign();//签到信息检查
		}
		else
		{
			// CheckSign is not run in this branch, so todaySign keeps its current value.
			SignSts = 0;
			SignDate = null;
			LastSignInDate = null;
			InitSignInDate = null;
			bSignInCnt = -1;
			preSignTotalDay = -1;
			SignInCnt = 0;
		}
	}
	 
	/// <summary>
	/// 初始化订单
	/// </summary>
	public void InitOrder()
	{
		orderInfo = new OrderInfo();
		//订单号					orderID
		orderInfo.orderID = DateTime.Now.ToString("MMddHHmmss");
		//支付数量					amount
		orderInfo.amount = 10;
		//大礼包类型				PackType
		orderInfo.PackType = 1;
		//订单时间				OrderTime
		orderInfo.OrderTime = DateTime.Now.ToString();
		orderInfo.PackCount = 5;
	}
	
	public SignInfo GetSaveData()
	{
		// SignDate is not copied into the saved record.
		SignInfo info = new SignInfo();
		info.SignSts = SignSts;
		info.LastSignInDate = LastSignInDate;
		info.InitSignInDate = InitSignInDate;
		info.SignInCnt = SignInCnt;
		info.bSignInCnt = bSignInCnt;
		info.preSignTotalDay = preSignTotalDay;
		return info;
	}
	/// <summary>
	/// 开始签到
	/// </summary>
	public void StartSignIN()
	{
		if(SignSts == 0)
		{
			// Backs up the count and replaces any earlier error handler with SignInErrorBack
			// before sending action 8002.
			bSignInCnt = SignInCnt;
			JMFUtils.transAtionBack = null;
			JMFUtils.transAtionBack += SignInErrorBack;
			Net.Instance.Send(8002,SignInCallback,null,true);
		}
		else
		{
			Debug.Log("you have SignIn today!");
		}
	}
	
	public 	void GiftforGold(int goldNum)
	{
		ActionParam actionParamCoin = new ActionParam();

		string dateTime = DateTime.Now.ToString("MMddhhmmss");
		actionParamCoin["CionUpdateId"]  = dateTime;

		actionParamCoin["Type"] = "GIFT";
		actionParamCoin["Gold"]           = goldNum;

		// 以下参数可根据实际赠送信息填写；

			// 道具标识符;
			actionParamCoin["GoodsSn" ] = 999;

			// 道具数量;
			actionParamCoin["GoodsNum"] = 1;

			// 道具组内包含数量;
			actionParamCoin["GoodsInnerNum"] = goldNum;

			// 道具折扣参数;
			actionParamCoin["GoodsDiscount"]  = 10;

			// 全局折扣参数;
			actionParamCoin["GlobalDiscount"] = 10;

			// 促销广告渠道的刷新编号参数;
			actionParamCoin["pmtAmount"] = 0;

		Net.Instance.Send(8101,GiftCallback,actionParamCoin,true);
	}
	
	//回调事件
	private void SignInQCallback(ActionResult actionResult)
	{
		if (actionResult != null)
		{
			//0：未签到，其他已签到;
			SignSts =actionResult.Get<int>("NotSignIn");
			int retCnt = actionResult.Get<int>("SignInNum");
			// Status 1 marks today as signed; other non-zero values leave todaySign unchanged.
			if(SignSts == 1)
			{
				todaySign = true;
			}
			SignInCnt = retCnt;
			JMFUtils.signUI.SignUpdate();
			 
		}
	}
	
	private void SignInCallback(ActionResult actionResult)
	{
		// The error handler is removed first so a later error does not act on this sign-in.
		JMFUtils.transAtionBack -= SignInErrorBack;
		if(actionResult != null)
		{
			int notSign = actionResult.Get<int>("NotSignIn");
			bSignInCnt = -1;
			if(notSign == 0)//签到成功
			{
				SignSts = 1;
				
				preSignTotalDay = new TimeSpan(DateTime.Now.Ticks).TotalDays;
				// The reward is for the count before incrementing, so the first sign-in at count 0
				// grants day 0's reward; the panel is stamped before SignInCnt grows.
				SignAward(SignInCnt);
				JMFUtils.signUI.SignBackUIUpdate();
				SignInCnt ++;
				todaySign = true;
			}
		}
	}
	
	private void SignInErrorBack(int errorNum)
	{
		// Every error clears the backup and handler; only code 10001 also shows a tip and calls
		// reLogin.
		bSignInCnt = -1;
		JMFUtils.transAtionBack -= SignInErrorBack;
		
		if(errorNum == (int)ErrorCode.ConnectError)
		{
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
		}
		else if(errorNum == (int)ErrorCode.TimeOutError)
		{
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
		}
		else if(errorNum == 10001)
		{
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
			JMFUtils.loginMgr.reLogin();
		}
	}
	
	
	private void SignAward(int day)
	{
		//需要判断物品类型是道具、体力、银币、礼包赠送金额
		OneSignData info = GetSignData(day);
		if(info.type == "0")//道具
		{
			foreach (AwardItems award in info.awardLst) {
				JMFUtils.propDataMgr.SetProp(int.Parse(award.id),award.num,false);
			}
		}
		else if(info.type == "2")//体力
		{
			foreach (AwardItems award in info.awardLst) {
				JMFUtils.UserMgr.UpdateVigorNum(award.num, true);
			}
		}
		else if(info.type == "3")//银币
		{
			foreach (AwardItems award in info.awardLst) {
				JMFUtils.UserMgr.PaySilverCoin(award.num, true);
			}
		}
		else if(info.type == "4")//礼包赠送金额
		{
			foreach (AwardItems award in info.awardLst) {
				// Each gold award becomes its own 8101 request.
				GiftforGold(award.num);
			}
		}
		
		
		JMFUtils.ahiveMgr.SaveData();
	}
	
	private void GiftCallback(ActionResult actionResult)
	{
		if (actionResult != null)
		{
			// The server's gold count is stored in both cases; only a zero result also updates the
			// user UI.
			if(actionResult.Get<int>("coinUpdateResult") == 0)
			{
				JMFUtils.userUI.SetGoldCoin(actionResult.Get<int>("goldNum"));
				JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
			}
			else
			{
				Debug.Log("money not enougth");
				JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
			}
		}
	}
	
	public void OpenSign()
	{
		JMFUtils.signUI.OpenBtn();
		if(!todaySign)
		{
			Net.Instance.Send(8001,SignInQCallback,null,true);
		}
	}
	
	public void CheckSign()
	{
		double nowTotalDay = new TimeSpan(DateTime.Now.Ticks).TotalDays;
		// Both values are cut to whole days before subtracting; e.g. last 100.9 and now 101.1 give
		// 1, so late one day and early the next counts as consecutive.
		int daysSinceSign = (int)nowTotalDay - (int)preSignTotalDay;
		// A gap above 1 or below 0 resets the streak; a gap of 1 keeps it unless 9 days are done,
		// when it restarts at 0; a gap of 0 marks today signed.
		if(daysSinceSign > 1)
		{
			SignInCnt = 0;
			todaySign = false;
			SignSts = 0;
		}
		else if(daysSinceSign == 0)
		{
			todaySign = true;
			SignSts = 1;
		}
		else if(daysSinceSign == 1)
		{
			if(SignInCnt >= 9)
			{
				SignInCnt = 0;
			}
			todaySign = false;
			SignSts = 0;
		}
		else
		{
			SignInCnt = 0;
			todaySign = false;
			SignSts = 0;
		}
	}
	
	public int GetSignNum()
	{
		return SignInCnt;
	}
	
	public OneSignData GetSignData(int day)
	{
		
		// Throws KeyNotFoundException when no reward row has this id.
		return signDataDc[day];
	}
}
