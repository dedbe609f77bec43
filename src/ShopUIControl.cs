/*
 * Fills the three shop tabs from shop data, switches which tab is shown, and scrolls an item list
 * with inertia. Start finds the shopbg tab buttons and the ListItems0, ListItems1 and ListItems2
 * panels, fills each from GetShopData with index 0, 1 or 2, hides panels 1 and 2, then sets
 * startOver and registers itself as JMFUtils.shopUiControl. DelayShow lets callers ask for a tab
 * before Start is done; InitData then shows one panel at the shared middle position and swaps the
 * tab sprites. AdjustLSTPos, ListMove and SetMoveRange share ItemListTr and the
 * minLstPos/maxLstPos bounds: a drag moves the list, a release glides it with falling speed, and
 * an overshoot is tweened back to the bound it passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 游戏内商城的界面的逻辑控制类
/// </summary>
public class ShopUIControl : MonoBehaviour
{
	private Transform StartTweenTr;                       //起始点
	
	private Transform EndTweenTr;                         //结束点
	
	private Transform StartItemTr;                        //第一个道具点
	
	private Transform ItemFirstPosTr;                     //第一个道具位置信息
	
	private Transform ItemListTr;                         //所有的商城道具
	
	private Transform ItemListTrOriPos;                   //最近一次商城道具的位置信息
	
	/// <summary>
	/// Used with ItemGap in SetMoveRange to size the scroll range.
	/// </summary>
	private float OneItemHeight;                          //每一个道具的高度
	
	private float ItemGap = 0.3f;                         //每个道具之间的间隔
	
	/// <summary>
	/// Its count drives SetMoveRange, and Clear destroys every object in it and empties it.
	/// </summary>
	private List<GameObject> itemTrLst = new List<GameObject>(); //单独一个显示道具链表
	
	private GameObject ListItems0;
	
	private GameObject ListItems1;
	
	private GameObject ListItems2;
	
	/// <summary>
	/// Lower scroll bound on ItemListTr's local y, set to the list's current local position by
	/// SetMoveRange.
	/// </summary>
	private Vector3 minLstPos ;
	
	/// <summary>
	/// Upper scroll bound; equal to minLstPos unless SetMoveRange counts more than four items.
	/// </summary>
	private Vector3 maxLstPos ;
	
	/// <summary>
	/// Local position of ListItems1 read in Start; InitData moves whichever panel it shows there,
	/// so all three panels share one spot.
	/// </summary>
	private Vector3 middlePos;
	
	/// <summary>
	/// Set at the end of Start; DelayShow waits on it so InitData does not run before the panels
	/// are found.
	/// </summary>
	private bool startOver;
	
	/// <summary>
	/// Deceleration of the glide in AdjustLstPosTween, in units per second per second; outside the
	/// bounds it is applied 70 times over.
	/// </summary>
	private float accelerated = 80f;
	
	/// <summary>
	/// Local positions of the combo, prop and coin tab buttons, read in Start.
	/// </summary>
	private Vector3 zhibiaoPos0;
	
	private Vector3 zhibiaoPos1;
	
	private Vector3 zhibiaoPos2;
	
	private Transform zhibiao;
	
	private Transform freeGoldBtn;
	
	private Transform freePropBtn;
	
	private tk2dTextMesh PropTimeTxt;
	
	/// <summary>
	/// Raised by ListMove to stop a running glide; AdjustLstPosTween clears it when it starts and
	/// when it exits.
	/// </summary>
	bool isbreakMove = false;
	
	void Start()
	{
		// Children are looked up only when not already set, so earlier assignments are kept.
		if(ItemFirstPosTr == null){ ItemFirstPosTr = this.transform.FindChild("ItemFirstPos");}
		if(ItemListTr == null){ ItemListTr = this.transform.FindChild("ListItems");}
		
		Transform shopbgTr = GameObject.Find("shopbg").transform;
		zhibiaoPos0 = shopbgTr.FindChild("comboBtn").localPosition;
		zhibiaoPos1 = shopbgTr.FindChild("propBtn").localPosition;
		zhibiaoPos2 = shopbgTr.FindChild("coinbtn").localPosition;
		//金币购买界面
		ListItems0 = GameObject.Find("ListItems0");
		freeGoldBtn = ListItems0.transform.Find("FreeGold");
		List<ShopInfo> shopLst = JMFUtils.shopDataMgr.GetShopData(0);
		// At most three combo rows are filled; for example five entries give num 3, two entries
		// give 2, and rows past num are left as they are.
		int num = shopLst.Count < 3 ? shopLst.Count : 3;
		
		for (int i = 0; i < num; i++) {
			Transform TrCom = ListItems0.transform.FindChild("Rowcombo"+i);
			InitOneCombo(TrCom, shopLst[i]);
		}
		
		//道具购买界面
		ListItems1 = GameObject.Find("ListItems1");
		List<ShopInfo> shopLst1 = JMFUtils.shopDataMgr.GetShopData(1);
		// Nine prop slots; slots past the data count are hidden, e.g. 4 entries fill oneProp0 to
		// oneProp3 and hide oneProp4 to oneProp8.
		int numLst = shopLst1.Count < 9 ? shopLst1.Count : 9;
		
		for (int i = 0; i < 9; i++) {
			
			Transform OneProp = ListItems1.transform.FindChild("oneProp"+i.ToString());
			if(i < numLst)
			{
				// Each prop slot shows only the first entry of the item's propLst, so that list
				// needs at least one entry or indexing throws.
				SetPropPic(OneProp.FindChild("propimg"), shopLst1[i].propLst[0].id);
				OneProp.FindChild("pricetxt").GetComponent<tk2dTextMesh>().text = shopLst1[i].goldCoin.ToString();
				OneProp.FindChild("TextMesh").GetComponent<tk2dTextMesh>().text = shopLst1[i].name + " X " + shopLst1[i].propLst[0].num.ToString();
				OneProp.GetComponent<ShopEvent2>().itemId = shopLst1[i].id;
			}
			else
			{
				// A missing slot past the data count is skipped instead of hidden.
				if(OneProp != null)
				OneProp.gameObject.SetActive(false);
			}
			
		}
		
		ListItems2 = GameObject.Find("ListItems2");
		List<ShopInfo> shopLst2 = JMFUtils.shopDataMgr.GetShopData(2);
		// Three coin slots; the else branch hides those past the data count.
		int numLst2 = shopLst2.Count < 3 ? shopLst2.Count : 3;
		
		for (int i = 0; i < 3; i++) {
			
			Transform Onecoin = ListItems2.transform.FindChild("OneCoin"+i);
			if(i < numLst2)
			{
				Onecoin.FindChild("cointxt").GetComponent<tk2dTextMesh>().text = shopLst2[i].name.ToString();
				Onecoin.FindChild("rmbtxt").GetComponent<tk2dTextMesh>().text = shopLst2[i].silverCoin.ToString();
				Onecoin.GetComponent<ShopEvent2>().itemId = shopLst2[i].id;
				
			}
			else
			{
				Onecoin.gameObject.SetActive(false);
			}
			
		}
		
		// Read before the panels are hidden; InitData reuses it as the display position of
		// whichever panel it opens.
		middlePos = ListItems1.transform.localPosition;
		
		// ListItems0 stays active, so the combo tab shows until InitData picks another.
		ListItems1.SetActive(false);
		ListItems2.SetActive(false);
		startOver = true;
		// Registered only after every panel is filled, so other code reaching it through JMFUtils
		// finds the panels ready.
		JMFUtils.shopUiControl = this;
	}
	
	
	/// <summary>
	/// Coroutine that checks once per frame until Start has set startOver, then opens tab num; it
	/// must be run with StartCoroutine.
	/// </summary>
	public IEnumerator DelayShow(int num)
	{
		while(!startOver)
		{
			yield return 0;
		}
		InitData(num);
	}
	
	//初始化一个combo信息
	private void InitOneCombo(Transform tr, ShopInfo info)
	{
		tr.FindChild("pricetxt").GetComponent<tk2dTextMesh>().text = info.goldCoin.ToString();

		tr.FindChild("comboBg").GetComponent<tk2dSprite>().SetSprite("shop_item009");
		// Up to three Onecombo slots per row: each of the first cLen gets the prop picture and
		// count sprite, the rest are hidden, so a combo with more than three props shows only
		// three.
		int cLen = info.propLst.Count;
		for (int i = 0; i < 3; i++) {
			Transform comboTr = tr.FindChild("Onecombo"+i);
			if(i < cLen)
			{
				SetPropPic(comboTr.FindChild("imgcombo"), info.propLst[i].id);
				SetNumPic(comboTr.FindChild("imgnum"),info.propLst[i].num);
			}
			else
			{
				comboTr.gameObject.SetActive(false);
			}
		}
		tr.GetComponent<ShopEvent2>().itemId = info.id;
		
	}
	
	
	//设置道具图片
	public void SetPropPic(Transform tr, int id)
	{
		// Does nothing when the transform, its tk2dSprite or the prop record for id is missing,
		// leaving the old picture in place.
		if(tr != null)
		{
			tk2dSprite spr = tr.GetComponent<tk2dSprite>();
			if(spr == null) {return;}
			PropInfo info = JMFUtils.propDataMgr.GetPropInfoFromID(id);
			if(info != null)
			{
				spr.SetSprite(info.imgName);
			}
		}
	}
	//设置数字图片
	private void SetNumPic(Transform txtTr, int num)
	{
		if(txtTr == null)
		{return;}
		
		tk2dSprite spr = txtTr.GetComponent<tk2dSprite>();
		if(spr == null)
		{return;}
		// Sprite name is the prefix plus the count, e.g. num 3 gives storeNum03 and num 12 gives
		// storeNum012.
		string spName = "storeNum0" + num;
		spr.SetSprite(spName);
		
	}
	
	//初始化显示数据
	public void InitData(int num)
	{
		// Any num other than 0 or 1 falls to the coin tab; each branch sets the three tab sprites,
		// activates one panel and moves it to middlePos.
		if(num == 0)//打开combo界面
		{
			Transform shopbgTr = GameObject.Find("shopbg").transform;
			shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store04");
			shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store14");
			shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store15");
			
			ListItems0.SetActive(true);
			ListItems1.SetActive(false);
			ListItems2.SetActive(false);
			ListItems0.transform.localPosition = middlePos;
		
		}
		else if(num == 1)//打开道具购买界面
		{
			Transform shopbgTr = GameObject.Find("shopbg").transform;
			shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store03");
			shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store16");
			shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store15");
			
			ListItems0.SetActive(false);
			ListItems1.SetActive(true);
			ListItems2.SetActive(false);
			ListItems1.transform.localPosition = middlePos;
		}
		else //打开金币界面
		{
			Transform shopbgTr = GameObject.Find("shopbg").transform;
			shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store03");
			shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store14");
			shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store17");
			
			ListItems0.SetActive(false);
			ListItems1.SetActive(false);
			ListItems2.SetActive(true);
			ListItems2.transform.localPosition = middlePos;
		}
	}
	
	public void AdjustLSTPos(float speed)
	{
		// The sign of speed gives the glide direction along the list's up axis.
		StartCoroutine(AdjustLstPosTween(speed));
	}
	
	private IEnumerator AdjustLstPosTween(float speed)
	{
		// Cleared first so a stop request left by the preceding drag does not end this glide at
		// once.
		isbreakMove = false;
		int dir = speed > 0 ? 1 : -1;
		// Starts at twice the release speed; e.g. speed -3 gives dir -1 and curspeed 6.
		float curspeed = Mathf.Abs(speed) * 2f;
		while(true)
		{
			// Each frame moves first and tests for stopping after, so at least one step is taken.
			ItemListTr.Translate(Vector3.up * dir * curspeed * Time.deltaTime);
			
			if(curspeed <= 0 || isbreakMove) 
			{
				isbreakMove = false;
				break;
			}
			
			// Beyond either bound the speed drops 70 times faster; e.g. with accelerated 80 and
			// deltaTime 0.02 it falls by 112 per frame outside versus 1.6 inside.
			if(ItemListTr.localPosition.y > maxLstPos.y || ItemListTr.localPosition.y < minLstPos.y )
			{
				curspeed -= accelerated * 70f * Time.deltaTime;
			}
			else
			{
				curspeed -= accelerated * Time.deltaTime;
			}
			yield return 0;
		}
		
		Vector3 toPos = Vector3.zero;
		
		// Once stopped, a list left below the lower bound or above the upper one is tweened back
		// onto that bound; inside the range it stays put.
		if(ItemListTr.localPosition.y < minLstPos.y)//小于最小距离
		{
			toPos = new Vector3(ItemListTr.localPosition.x, minLstPos.y, ItemListTr.localPosition.z);
			StartCoroutine(AdjustOutSidePos(toPos));
		}
		else if( ItemListTr.localPosition.y > maxLstPos.y) //在最大距离之上
		{
			toPos = new Vector3(ItemListTr.localPosition.x, maxLstPos.y, ItemListTr.localPosition.z);
			StartCoroutine(AdjustOutSidePos(toPos));
		}
		
	}
	
	private IEnumerator AdjustOutSidePos(Vector3 toPos)
	{
		// LeanTween moves the list's local position to toPos over 0.3 seconds, matching the wait
		// below.
		LeanTween.moveLocal(ItemListTr.gameObject, toPos, 0.3f);
		yield return new WaitForSeconds(0.3f);
	}
	
	
	public void ListMove(float moveY)
	{
		// Set first so a running glide stops on its next frame, even when the drag below is
		// refused.
		isbreakMove = true;
		//向上滑动到最大位置
		if(ItemListTr.localPosition.y < minLstPos.y -5f)
		{
			// Dragging is ignored once the list is more than 5 units past either bound, which caps
			// how far it can be pulled out.
			return;
		}
		//向下滑动到最大位置
		if(ItemListTr.localPosition.y > maxLstPos.y + 5f)
		{
			return;
		}
		// moveY is applied as a world-space y, while the bounds above are tested on local y.
		ItemListTr.position = new Vector3(ItemListTr.position.x, moveY, ItemListTr.position.z);
	}
	
	
	
	public void ItemBtnClick0()
	{
		// Each of the three tab handlers plays the click sound, sets the tab sprites and calls
		// InitData with its own tab index.
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		Transform shopbgTr = GameObject.Find("shopbg").transform;
		shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store04");
		shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store14");
		shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store15");
		InitData(0);
	}
	public void ItemBtnClick1()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		Transform shopbgTr = GameObject.Find("shopbg").transform;
		shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store03");
		shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store16");
		shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store15");
		InitData(1);
	}
	public void ItemBtnClick2()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		Transform shopbgTr = GameObject.Find("shopbg").transform;
		shopbgTr.FindChild("comboBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store03");
		shopbgTr.FindChild("propBtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store14");
		shopbgTr.FindChild("coinbtn").GetComponent<tk2dSprite>().SetSprite("fish_itme_store17");
		InitData(2);
	}
	
	/// <summary>
	/// 商城打开后，设置可移动范围
	/// </summary>
	public void SetMoveRange()
	{
		// Both bounds start at the list's current local position, so the list can only scroll up
		// from where it sits.
		maxLstPos = minLstPos =ItemListTr.localPosition;
		
		
		int num = itemTrLst.Count;
		
		if(num > 4)
		{
			// With more than four items the upper bound rises by (num - 5) item heights plus (num
			// - 4) gaps plus 1; e.g. num 6, OneItemHeight 2 and ItemGap 0.3 give 2 + 0.6 + 1 =
			// 3.6.
			maxLstPos += new Vector3(0, (num - 5) * OneItemHeight + (num-4) * ItemGap + 1f, 0);
		}
	}
	
	/// <summary>
	///清除场上数据 
	/// </summary>
	public void Clear()
	{
		// Destroys each tracked item object and empties the list, so a later SetMoveRange sees
		// zero items.
		int num = itemTrLst.Count;
		
		for (int i = 0; i < num; i++) {
			Destroy(itemTrLst[i]);
		}
		itemTrLst.Clear();
	}
}
