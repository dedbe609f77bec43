/*
 * Drives one gift-offer popup that GameTipUI creates in either newbie or deluxe form. Init
 * restyles it for the chosen type. The close and buy buttons route to the matching GameTipUI close
 * method or to a shop purchase. PaySuccess and PayFail close the popup and, on success, grant
 * coins and props. Start registers the instance in JMFUtils.giftTip, so the most recently started
 * popup receives mode changes and payment results.
 */
using UnityEngine;
using System.Collections;


public class GiftTip : MonoBehaviour {

    private GiftType mGiftType;
	private ShopInfo info;
	private Transform mContentTr;
    private Vector3 transformOriPos;
	private string cpinfo;
    /// <summary>
    /// Shop page handed back to CloseDeluxeGiftTip: 0 to 2 opens that page, and other values just
    /// close.
    /// </summary>
    private int mCloseNum = 3;
    
    public float moveOutSpeed = 0.5f;
    private OrderInfo giftTip = new OrderInfo();

    private string mode = "PAY"; // 注意支付方式 PAY 直接支付 GIFT 免费领取

	void Start () {
		
		JMFUtils.giftTip = this;
		
	}

    public void setMode(string mode)
    {
        this.mode = mode;
    }

    /// <summary>
    /// Only the deluxe type changes the prefab; for newbieGift, Init just records the type and
    /// close number and activates the object.
    /// </summary>
    public void Init(int closeNum = 3 , GiftType giftType = GiftType.newbieGift)
	{
		mGiftType = giftType;
        mCloseNum = closeNum;
        
        if (giftType == GiftType.deluxeGift)
        {
            Transform titleTr = transform.Find("title");
            titleTr.GetComponent<tk2dSprite>().SetSprite("fish_giftbag03");
            titleTr.localPosition += new Vector3(0, -2, 0);
            transform.Find("closeBtn").localPosition +=  new Vector3(0, 3.3f, 0); ;
            transform.Find("bg").GetComponent<tk2dSprite>().SetSprite("fish_giftbag01");
            transform.Find("description").GetComponent<tk2dTextMesh>().text = "仅需0.1元！";
            transform.Find("deluxeGift").gameObject.SetActive(true);
            transform.Find("newbieGift").gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
	}

	public void CloseBtnClick()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		switch(mGiftType)
		{
		case GiftType.deluxeGift: CloseDeluxePanel(mCloseNum);break;
		case GiftType.newbieGift: CloseNewbiePanel();break;

		default:break;
		}
	}
	
	public void BuyBtnClick()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);

		switch(mGiftType)
		{
		case GiftType.deluxeGift: BuyDeluxeGift();break;
		case GiftType.newbieGift: BuyNewbieGift();break;

		default:break;
		}
	}

	private void BuyDeluxeGift()
	{
        JMFUtils.shopDataMgr.BuyItem(111, 1, mode);
        // The deluxe popup closes right after the purchase request, passing 3 so no shop page
        // opens; the newbie purchase leaves its popup open.
        JMFUtils.AllGameTipUI.CloseDeluxeGiftTip(3);
	}

	private void BuyNewbieGift()
	{
        JMFUtils.shopDataMgr.BuyItem(109, 1, mode);
	}

    private void CloseDeluxePanel(int showNum = 3)
    {
        JMFUtils.AllGameTipUI.CloseDeluxeGiftTip(showNum);
    }
    
    private void CloseNewbiePanel()
    {
        JMFUtils.AllGameTipUI.CloseNewbieGiftTip();
    }

    /// <summary>
    /// Example: a deluxe popup opened with num 0 reopens shop page 0 after payment, but with num 1
    /// or 2 it passes the default 3, so no page opens.
    /// </summary>
    public void PaySuccess()
    {
        switch(mGiftType)
        {
            case GiftType.deluxeGift:
                if (mCloseNum == 0)
                {
                    CloseDeluxePanel(0);
                }
                else
                {
                    CloseDeluxePanel();
                }
                GetPropForDeluxeGift();
                break;
            case GiftType.newbieGift:
                CloseNewbiePanel();
                GetPropForNewbieGift();
                break;
            default:
                break;
        }
    }
    

    private void GetPropForDeluxeGift()
    {
        // The same 100 is added to the user total and reported to signInMgr.GiftforGold, and then
        // the display shows the updated total. The four SetProp calls add fixed counts of fixed
        // prop ids.
        JMFUtils.UserMgr.goldCoin += 100;
        JMFUtils.signInMgr.GiftforGold(100);
        JMFUtils.userUI.SetGoldCoin(JMFUtils.UserMgr.goldCoin);

        JMFUtils.propDataMgr.SetProp(10, 5,false);
        JMFUtils.propDataMgr.SetProp(7, 2,false);
        JMFUtils.propDataMgr.SetProp(1, 2,false);
        JMFUtils.propDataMgr.SetProp(5, 2   ,false);

    }

    private void GetPropForNewbieGift()
    {
        JMFUtils.UserMgr.goldCoin += 20;
        JMFUtils.signInMgr.GiftforGold(20);
        JMFUtils.userUI.SetGoldCoin(JMFUtils.UserMgr.goldCoin);

        PlayerPrefs.SetInt("NG", 2197);
    }

    /// <summary>
    /// Closes exactly as PaySuccess does but grants nothing, then shows an auto-dismissing failure
    /// message.
    /// </summary>
    public void PayFail()
    {
        switch(mGiftType)
        {
            case GiftType.deluxeGift:
                if (mCloseNum == 0)
                {
                    CloseDeluxePanel(0);
                }
                else
                {
                    CloseDeluxePanel();
                }
                break;
            case GiftType.newbieGift: CloseNewbiePanel();break;
            default:break;
        }
        JMFUtils.AllGameTipUI.PopGameTip("购买失败",TipType.autodispear);
    }

    private void payIMErrorBack(int errorNum)
    {
        // Unsubscribing first makes the handler run once per subscription. Codes -1, -2 and 10001
        // each show a localized message; any other code shows none. In every case the popup moves
        // out and is destroyed.
        JMFUtils.transAtionBack -= payIMErrorBack;
        if (errorNum == -1)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
        }
        else if (errorNum == -2)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
        } else if (errorNum == 10001)
        {
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
		}

        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0, 55, 0), false));

        JMFUtils.gameTip(false);
    }

	/// <summary>
	/// The move and the shrink run together for moveOutSpeed seconds. With active true the object
	/// is kept afterwards; with false it is destroyed.
	/// </summary>
	private IEnumerator MoveOutTween(Vector3 to, bool active = false)
	{
		LeanTween.move(this.gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBounce);
		LeanTween.scale(this.gameObject, new Vector3(0.2f, 0.2f, 1), moveOutSpeed);
		yield return new WaitForSeconds(moveOutSpeed);
        if (!active)
		    Destroy(this.gameObject); // self destroy;
	}

}
