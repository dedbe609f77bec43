/*
 * Drives the win and fail windows. Start finds their parts under "WinFailWindow", collects the
 * stars and hides everything. Each switch shows its window the first time, with music, the overlay
 * and a slide from OutPos to InPos; a call while the window is shown returns to the menu.
 * InitWinWindow works out the coin reward, saves stars and score, opens the next level, then
 * animates the stars, score and coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinFailUIControl : MonoBehaviour {
	
	private Transform inpos;
	private Transform outpos;
	private GameObject WinWindowObj;
	private GameObject FailWindowObj;
	private tk2dTextMesh winScoreTxt;
	private tk2dTextMesh winMoneyTxt;
	private tk2dTextMesh failTipTxt;
	public float tweenTime = 1f;
	private GameObject winImg;
	private GameObject FailImg;
	private List<GameObject> starLst = new List<GameObject>();
	public int starnum;
	// Use this for initialization
	void Start () {
		JMFUtils.winFailUIcontrol = this;
		Transform UI = GameObject.Find("WinFailWindow").transform;
		inpos = UI.FindChild("InPos");
		outpos = UI.FindChild("OutPos");
		WinWindowObj = UI.FindChild("WinWindow").gameObject;
		FailWindowObj = UI.FindChild("FailWindow").gameObject;
		winImg = UI.FindChild("WinImg").gameObject;
		FailImg = UI.FindChild("FailImg").gameObject;
		winScoreTxt = WinWindowObj.transform.FindChild("ScoreTxt").GetComponent<tk2dTextMesh>();
		winMoneyTxt =WinWindowObj.transform.FindChild("moneyImg/txt").GetComponent<tk2dTextMesh>();
		failTipTxt = FailWindowObj.transform.FindChild("tipTXT").GetComponent<tk2dTextMesh>();
		Transform[] lst = WinWindowObj.transform.FindChild("starLst").GetComponentsInChildren<Transform>();
		foreach(Transform obj in lst)
		{
			// Stars are the five-character names; the length test also drops the seven-character
			// "starLst" parent. InitWinWindow uses the first three, so at least three are needed.
			if(obj.name.Length == 5)
			{
				starLst.Add(obj.gameObject);
			}
		}
		FailWindowObj.SetActive(false);
		WinWindowObj.SetActive(false);
		winImg.SetActive(false);
		FailImg.SetActive(false);
	}
	
	public void FailWindowSwitch()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		bool show = FailWindowObj.activeSelf;
		if(show)
			JMFUtils.LeveDataMgr.BackMenu();
		else
		{
			JMFUtils.audioScript.PlayBgMusic(BgMusicType.failBg);
			JMFUtils.audioScript.playSound(PlayFx.LevelFailSound);
			// z -10 is passed to the overlay.
			JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow,true,-10);
			StartCoroutine(FailImgTween());
		}
	}

	//WinWindow
	public void WinWindowSwitch()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		bool show = WinWindowObj.activeSelf;
		if(show)
			JMFUtils.LeveDataMgr.BackMenu();
		else
		{
			JMFUtils.audioScript.playSound(PlayFx.LevelSuccessSound);
			JMFUtils.audioScript.PlayBgMusic(BgMusicType.successBg);
			JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow,true,-10);
			WinWindowObj.SetActive(true);
			WinWindowObj.transform.position = outpos.position;
			StartCoroutine(InitWinWindow());
			StartCoroutine(WindowTween(WinWindowObj,inpos.position));
		}
	}
	
	/// <summary>
	/// Holds for delayTime - 0.5 s, then shrinks the image and drops it 50 units over 0.5 s, so the
	/// whole effect lasts delayTime when it is at least 0.5.
	/// </summary>
	public IEnumerator WinImgTween(float delayTime)
	{
		winImg.SetActive(true);
		Vector3 oriScalse = winImg.transform.localScale;
		winImg.transform.localScale = new Vector3(0.3f,0.3f,1);
		
		LeanTween.scale(winImg,oriScalse,0.8f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(delayTime-0.5f);
		LeanTween.scale(winImg,winImg.transform.localScale*0.3f,0.5f).setEase(LeanTweenType.easeInBack);
		LeanTween.move(winImg,winImg.transform.position - new Vector3(0,50,0),0.5f).setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds(0.5f);
		winImg.SetActive(false);
	}
	
	IEnumerator FailImgTween()
	{
		yield return new WaitForSeconds(0.1f);
		FailWindowObj.transform.position = outpos.position;
		FailWindowObj.SetActive(true);
		failTipTxt.text = JMFUtils.wc.GetFailGameTip();
		StartCoroutine(WindowTween(FailWindowObj,inpos.position));

	}
	
	IEnumerator InitWinWindow()
	{
		int scorenum = JMFUtils.gm.score;
		
		
		// A star count set beforehand is kept; only zero or less asks topUI.
		if(starnum <= 0)
			starnum	= JMFUtils.wc.topUI.GetStarNum();
		
		
		int moneyNum = 0;
		if(JMFUtils.wc.topUI.curLevel == JMFUtils.UserMgr.curLevelId)
		{
			// When topUI.curLevel equals UserMgr.curLevelId, each star pays ten times more: score
			// 5000 with 2 stars gives 30 coins here, 3 otherwise, and 50 either way with 0 stars.
			moneyNum = starnum == 0 ? (int)(scorenum * 0.01f) : (int)(scorenum * starnum *0.01f * 0.3f);
		}
		else
		{
			moneyNum = starnum == 0 ? (int)(scorenum * 0.01f) : (int)(scorenum * starnum *0.001f * 0.3f);
		}
		// Rewards, stars and score are saved before any animation plays.
		JMFUtils.UserMgr.PaySilverCoin(moneyNum,false);

		if(starnum > 0)
		{
			JMFUtils.UserMgr.SetStarNum(starnum,false);
		}
		JMFUtils.LeveDataMgr.SetLevelScore(scorenum,starnum);
		JMFUtils.UserMgr.OpenNextLevel();
		
		winMoneyTxt.text =string.Empty;
		winScoreTxt.text = string.Empty;
		
		List<Vector3> starOriPosLst = new List<Vector3>();
		// Saves each star's slot, then hides it; earned stars later start 18 units above the
		// middle star and bounce back to their slots.
		for(int i = 0 ; i < 3 ; i++)
		{
			starOriPosLst.Add(starLst[i].transform.localPosition);
			starLst[i].SetActive(false);
		}
		
		// Waits out the window slide, which also lasts tweenTime.
		yield return new WaitForSeconds(tweenTime);
		
		Vector3 starMovePos = starLst[1].transform.position + new Vector3(0,18,0);
		for(int i = 0 ; i < 3 ; i++)
		{
			if(i < starnum)
			{	
				starLst[i].SetActive(true);
				starLst[i].transform.position = starMovePos;
				GameObject effectobj = JMFUtils.gm.animScript.GetAnim(animType.trailing);
				
				if(effectobj != null)
				{
					effectobj.transform.parent = starLst[i].transform;
					effectobj.transform.localPosition = new Vector3(0,0,-1);
					// The trail gets a 0.6 s delay, the length of the star's move.
					effectobj.AddComponent<DestroyDelayTime>().delayTime = 0.6f;
				}
				JMFUtils.audioScript.playSound(PlayFx.StarFlay);
				LeanTween.moveLocal(starLst[i],starOriPosLst[i],0.6f).setEase(LeanTweenType.easeOutBounce);
				// Stars start 0.4 s apart, so their 0.6 s moves overlap.
				yield return new WaitForSeconds(0.4f);
			}	
		}
		yield return new WaitForSeconds(0.2f);
		winScoreTxt.text = scorenum.ToString();
		JMFUtils.gm.animScript.doAnimOfPos(animType.starGetAni,winScoreTxt.transform.position+new Vector3(5,0,0));
		JMFUtils.audioScript.playSound(PlayFx.AddStarSound);
		
		
		// Coins appear 0.7 s after the score.
		yield return new WaitForSeconds(0.7f);
		winMoneyTxt.text = moneyNum.ToString();
		JMFUtils.gm.animScript.doAnimOfPos(animType.starGetAni,winMoneyTxt.transform.position+new Vector3(5,0,0));
		JMFUtils.audioScript.playSound(PlayFx.AddStarSound);
	}
	
	IEnumerator WindowTween(GameObject obj,Vector3 to)
	{
		JMFUtils.NorMalWindowTween(obj,to,tweenTime,true);
		yield return new WaitForSeconds(tweenTime);
	}
	
	public void NextLevelClick()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		// Needs a numeric scene name: "12" gives "13", and int.Parse throws on any other name.
		JMFUtils.LeveDataMgr.StartLevel = (int.Parse(Application.loadedLevelName) + 1).ToString();
		JMFUtils.LeveDataMgr.BackMenu();
	}
	
	public void RePlay()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		JMFUtils.LeveDataMgr.RePlayLevel();
	}
	
	public void ShareClick()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
	}
}
