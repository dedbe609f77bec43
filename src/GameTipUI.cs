/*
 * Acts as a persistent host that creates popup prefabs and animates them in and out with
 * LeanTween. The popups cover messages, prop info, gift offers, shop dialogs, purchase results, a
 * reset word and a guide pointer. Start registers this instance in JMFUtils.AllGameTipUI, and
 * other components such as GiftTip call back through it to close popups. Single-instance popups
 * keep their clone in a private field and refuse a second open until that clone is destroyed.
 * Simple tips are parented under this transform and receive the position captured in Start. Gift
 * and shop popups grow from zero scale with a 0.7 s bounce, then close by shrinking to half size
 * while dropping 70 units over 0.3 s.
 */
using UnityEngine;
using System.Collections;

public enum PopupBoxCase {
	Stand,
	BackOut
}

public class GameTipUI : MonoBehaviour {

	public GameObject guideTip;

	/// <summary>
	/// The one reused guide pointer: PopUpGuideTip and SetGuiTipPos create it on first use, and
	/// DestroyGuideTip removes it so the next call builds a fresh one.
	/// </summary>
	private GameObject guideTipClone;

	public GameObject comconTip;

	/// <summary>
	/// World position of this host, captured in Start and handed to tip Init calls as their
	/// reference position; a tip opened before Start runs receives Vector3.zero.
	/// </summary>
	private Vector3 transformOriPos;

	/// <summary>
	/// Guards PopGameTip: while a common tip exists, further messages are dropped, not queued.
	/// </summary>
	private GameObject cmTipClone;

	public GameObject propTip;

	public GameObject VigorPushTip;

	private Vector3 tipTrPos;

	public GameObject FindImgTip;

	public GameObject ReviveTip;

	public GameObject add5StepTip;

	public GameObject shopingTipObj;

	private GameObject shopingTipClone;

	public GameObject shopingBackTipObj;

	private GameObject shopingBackTipClone;

	public GameObject resetWordObj;

	private GameObject resetWordClone;

	public GameObject firstLoginPushTip;

	private GameObject firstLoginPushTipClone;

    /// <summary>
    /// Raised at the end of every deluxe close sequence, even when no deluxe popup was showing.
    /// </summary>
    public event System.Action PopDeluxeGiftFinishHandle;
    public event System.Action PopNewbieGiftFinishHandle;

	/// <summary>
	/// Scratch vector several popup methods use to keep a clone's x and y while z is replaced; it
	/// carries nothing between calls.
	/// </summary>
	private Vector3 tempPos;

	public GameObject GiftTip = null;

	/// <summary>
	/// Non-null while the deluxe popup exists, which blocks a second open; once Destroy runs the
	/// field compares equal to null and the next open succeeds.
	/// </summary>
	private GameObject deluxeGiftTipClone = null;

	private GameObject newbieGiftTipClone = null;

	public GameObject onGameShopTipUI;
	private GameObject onGameShopTipUIClone;

    /// <summary>
    /// Sets the global adaptive-screen flag before any Start runs: true only on iPhone and Android
    /// players.
    /// </summary>
    void Awake()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            JMFUtils.ScreenAdaptive = true;

        }
        else
        {
            JMFUtils.ScreenAdaptive = false;
        }

    }

    /// <summary>
    /// DontDestroyOnLoad keeps this host, and every tip parented under it, across scene loads.
    /// Other scripts reach it only through JMFUtils.AllGameTipUI, so this must run before they use
    /// that reference.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        JMFUtils.AllGameTipUI = this;
        transformOriPos = transform.position;
    }

    

    /// <summary>
    /// Shows a CommonTip at the host's x and y with z forced to -90, the same depth every popup
    /// here uses. It is ignored when no prefab is set or a tip is already open.
    /// </summary>
    public void PopGameTip(string str,TipType type)
	{
		if (comconTip != null && cmTipClone == null)
		{
            cmTipClone = (GameObject)Object.Instantiate(comconTip);
            cmTipClone.transform.parent = transform;
			tempPos = new Vector3(transformOriPos.x,transformOriPos.y,- 90);
			cmTipClone.GetComponent<CommonTip>().Init(str,type,tempPos);
		}
	}

	public void PopFindImgTip()
	{
		if (FindImgTip != null)
		{
            // There is no existing-clone check here, so each call adds another instance.
            GameObject pop = (GameObject)Object.Instantiate(this.FindImgTip);
			pop.transform.parent = transform;
			pop.GetComponent<FindImgTip>().Init (transformOriPos);
		}
	}

	public void PopReviveTip()
	{
        GameObject pop = (GameObject)Object.Instantiate(this.ReviveTip);
		pop.transform.parent = transform;
		pop.GetComponent<ReviveTip>().Init(transformOriPos);
	}

	public void PopAdd5StepsTip()
	{
		if(add5StepTip != null)
		{
			GameObject pop = (GameObject)Object.Instantiate(add5StepTip);
			pop.transform.parent = transform;
			pop.GetComponent<Add5StepsTip>().Init(transformOriPos);
			// This prefab carries both Add5StepsTip and PassLevTip, so both are initialized;
			// PassLevTip.Init also starts a payment-mode query.
			pop.GetComponent<PassLevTip> ().Init (transformOriPos);
		}
	}

	public void PopVigorPushTip()
	{
		if (VigorPushTip != null)
		{
            GameObject pop = (GameObject)Object.Instantiate(this.VigorPushTip);
			pop.transform.parent = transform;
			pop.GetComponent<VigorPushTip>().Init();
		}
	}

	public void PopPropTip(string id , string desc ,Vector3 transformPos , bool isRight)
	{
		if (propTip != null)
		{
            GameObject pop = (GameObject)Object.Instantiate(propTip);
			// Parented under the registered host before the world position is set, so the tip
			// lands exactly at transformPos while Init still receives the host's own position.
			pop.transform.parent = JMFUtils.AllGameTipUI.transform;
			pop.transform.position = transformPos;

			pop.GetComponent<PropTip>().Init(id,desc,transformOriPos,isRight);
		}
	}

	/// <summary>
	/// num is stored by GiftTip as its close number and handed back to CloseDeluxeGiftTip, where 0
	/// to 2 opens that shop page.
	/// </summary>
	public void PopDeluxeGiftTip(int num = 3)
    {

        // Assigning null before adding drops any earlier subscriber, such as a PassLevTip's
        // setMode, so only PopDeluxGiftUI reacts to the mode answer. This happens even when the
        // popup is not created.
        JMFUtils.BOGResult = null;
        JMFUtils.BOGResult += JMFUtils.AllGameTipUI.PopDeluxGiftUI;

        if (GiftTip == null || deluxeGiftTipClone != null)
        {
            return;
        }

		deluxeGiftTipClone = (GameObject)Instantiate(GiftTip);
		deluxeGiftTipClone.GetComponent<GiftTip>().Init(num, GiftType.deluxeGift);
        // Zero scale lets OpenDeluxeGiftTipTween grow the popup to full size.
        deluxeGiftTipClone.transform.localScale = Vector3.zero;
		tempPos = deluxeGiftTipClone.transform.localPosition; 
		deluxeGiftTipClone.transform.localPosition = new Vector3(tempPos.x, tempPos.y, -90);
		StartCoroutine(OpenDeluxeGiftTipTween());

        // The mode answer comes back through BOGResult, which now points at PopDeluxGiftUI.
        JMFUtils.shopDataMgr.sendActionGetMode("LuxuryPkg", false);
    }

    /// <summary>
    /// Only the answer "GIFT" changes anything: it switches the registered GiftTip's mode, swaps
    /// the buy button sprite and hides the description. Any other answer leaves the popup in
    /// GiftTip's default "PAY" mode.
    /// </summary>
    public void PopDeluxGiftUI(string mode)
    {
        if (mode.Equals("GIFT"))
        {
            JMFUtils.giftTip.setMode(mode);
            deluxeGiftTipClone.transform.FindChild("buyBtn").GetComponent<tk2dSprite>().SetSprite("fish_giftbag02_2");
            deluxeGiftTipClone.transform.FindChild("description").gameObject.SetActive(false);
        }
    }

    IEnumerator OpenDeluxeGiftTipTween()
    {
		// Nothing follows the wait, so callers never wait on the open animation.
		LeanTween.scale(deluxeGiftTipClone,Vector3.one,0.7f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
    }


    public void CloseDeluxeGiftTip(int showNum)
    {
        StartCoroutine(CloseDeluxeGiftTipTween(showNum));
    }

    IEnumerator CloseDeluxeGiftTipTween(int showNum)
    {
        if (deluxeGiftTipClone != null)
        {
			// The shrink and the 70-unit drop run together over the same 0.3 s the yield waits
			// before Destroy.
			LeanTween.scale(deluxeGiftTipClone,new Vector3(0.5f,0.5f,0.5f),0.3f);
			LeanTween.move(deluxeGiftTipClone , deluxeGiftTipClone.transform.position - new Vector3(0 , 70 ,0),0.3f);
			yield return new WaitForSeconds(0.3f);
			Destroy(deluxeGiftTipClone);
        }

        // Example: showNum 0, 1 or 2 opens the shop on that page after the popup closes. The
        // default 3 from GiftTip, or -1, closes without opening the shop.
        if (showNum > -1 && showNum < 3)
        {
            JMFUtils.shopUI.OpenShop(showNum);
        }

        if (PopDeluxeGiftFinishHandle != null)
        {
            PopDeluxeGiftFinishHandle();
        }
    }



	/// <summary>
	/// Same open sequence as the deluxe popup, with the close number fixed at 3. It neither resets
	/// nor subscribes BOGResult, so the "HappyPkg" answer goes to whichever handler was last
	/// subscribed.
	/// </summary>
	public void PopNewbieGiftTip()
	{
        if (GiftTip == null || newbieGiftTipClone != null)
		{
			return;
		}
		 
		newbieGiftTipClone = (GameObject)Instantiate(GiftTip);
        newbieGiftTipClone.GetComponent<GiftTip>().Init(3, GiftType.newbieGift);
		newbieGiftTipClone.transform.localScale = Vector3.zero;
		tempPos = newbieGiftTipClone.transform.localPosition; 
		newbieGiftTipClone.transform.localPosition = new Vector3(tempPos.x, tempPos.y, -90);
		StartCoroutine(OpenNewbieGiftTipTween());

        JMFUtils.shopDataMgr.sendActionGetMode("HappyPkg", false);
	}

    /// <summary>
    /// Newbie counterpart of PopDeluxGiftUI; only "GIFT" changes the popup.
    /// </summary>
    public void PopnewGiftUI(string mode)
    {
        if (mode.Equals("GIFT"))
        {
            JMFUtils.giftTip.setMode(mode);
            newbieGiftTipClone.transform.FindChild("buyBtn").GetComponent<tk2dSprite>().SetSprite("fish_giftbag02_2");
            newbieGiftTipClone.transform.FindChild("description").gameObject.SetActive(false);
        }
    }

	IEnumerator OpenNewbieGiftTipTween()
	{
		LeanTween.scale(newbieGiftTipClone,Vector3.one , 0.7f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
	}

	public void CloseNewbieGiftTip()
	{
		StartCoroutine(CloseNewbieGiftTipTween());
	}
	
	IEnumerator CloseNewbieGiftTipTween()
	{
		if (newbieGiftTipClone != null)
		{
			LeanTween.scale(newbieGiftTipClone,new Vector3(0.5f,0.5f,0.5f),0.3f);
			LeanTween.move(newbieGiftTipClone , newbieGiftTipClone.transform.position - new Vector3(0 , 70 ,0) ,0.3f);
			yield return new WaitForSeconds(0.3f);
			Destroy(newbieGiftTipClone);
            // Unlike the deluxe close, this event is raised only when a newbie popup existed.
            if (PopNewbieGiftFinishHandle != null)
            {
                PopNewbieGiftFinishHandle();
            }
		}
	}

	/// <summary>
	/// A single-instance shop confirmation; id goes to ShopingTips.InitData. Unlike PopGameTip, it
	/// does not parent the clone to the host.
	/// </summary>
	public void PopShopingTip(int id)
	{
		if (shopingTipObj != null && shopingTipClone == null)
		{
            shopingTipClone = (GameObject)Object.Instantiate(shopingTipObj);
			shopingTipClone.GetComponent<ShopingTips>().InitData(id);
            shopingTipClone.transform.localScale = Vector3.zero;
			tempPos = shopingTipClone.transform.localPosition; 
			shopingTipClone.transform.localPosition = new Vector3(tempPos.x, tempPos.y, -90);
			StartCoroutine(OpenShopTipTween());
		}
	}

	public void CloseShopingTip()
	{
		StartCoroutine(CloseShopTipTween());
	}

	IEnumerator OpenShopTipTween()
	{
		LeanTween.scale(shopingTipClone,Vector3.one,0.7f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
	}

	IEnumerator CloseShopTipTween()
	{
		LeanTween.scale(shopingTipClone,new Vector3(0.5f,0.5f,0.5f),0.3f);
		LeanTween.move(shopingTipClone , shopingTipClone.transform.position + new Vector3(0 ,-70 ,0) ,0.3f);
		yield return new WaitForSeconds(0.3f);
		// Destroying the clone clears the single-instance guard, so PopShopingTip can open again.
		Destroy(shopingTipClone);
	}

	/// <summary>
	/// In-game variant of PopShopingTip set up through onGameShopingTip.onGameBuyInitData, with the
	/// same guard and the same open and close animations.
	/// </summary>
	public void onGameShopUI(int id){
		if(onGameShopTipUI != null && onGameShopTipUIClone == null){
            onGameShopTipUIClone = (GameObject)Object.Instantiate(onGameShopTipUI);
			onGameShopTipUIClone.GetComponent<onGameShopingTip>().onGameBuyInitData(id);
			onGameShopTipUIClone.transform.localScale = Vector3.zero;
			tempPos = onGameShopTipUIClone.transform.localPosition; 
			onGameShopTipUIClone.transform.localPosition = new Vector3(tempPos.x, tempPos.y, -90);
			StartCoroutine(OpenonGameShopTipTween());
		}
	}

	public void CloseonGameShopTip()
	{
		StartCoroutine(CloseonGameShopTipTween());
	}
	
	IEnumerator OpenonGameShopTipTween()
	{
		LeanTween.scale(onGameShopTipUIClone,Vector3.one,0.7f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
	}
	
	IEnumerator CloseonGameShopTipTween()
	{
		LeanTween.scale(onGameShopTipUIClone,new Vector3(0.5f,0.5f,0.5f),0.3f);
		LeanTween.move(onGameShopTipUIClone , onGameShopTipUIClone.transform.position + new Vector3(0 ,-70 ,0) ,0.3f);
		yield return new WaitForSeconds(0.3f);
		Destroy(onGameShopTipUIClone);
	}

	/// <summary>
	/// There is no single-instance guard: each call overwrites shopingBackTipClone, so
	/// CloseShopingBackTips reaches only the newest result tip.
	/// </summary>
	public void OpenShopingBackTip(bool success)
	{
		if (shopingBackTipObj == null)
		{
			return;
		}
        shopingBackTipClone = (GameObject)Object.Instantiate(shopingBackTipObj);
        shopingBackTipClone.transform.localScale = Vector3.zero;
		tempPos = shopingBackTipClone.transform.localPosition; 
		shopingBackTipClone.transform.localPosition = new Vector3(tempPos.x, tempPos.y, -90);
		shopingBackTipClone.GetComponent<BuyBackTip>().Init(success);
        StartCoroutine(ShopingBackTween(success));
	}

	public void CloseShopingBackTips()
	{
		StartCoroutine(CloseShopingBackTween(shopingBackTipClone));
	}

	IEnumerator ShopingBackTween(bool success)
	{
		// The tip is captured before yielding so the automatic close targets this popup even if a
		// later call replaces the field. On success it closes itself 1.0 s after opening (0.7 s
		// tween plus 0.3 s); on failure it stays until CloseShopingBackTips.
		GameObject tip = shopingBackTipClone;
		LeanTween.scale(shopingBackTipClone,Vector3.one,0.7f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
        if(success)
        {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(CloseShopingBackTween(tip));
        }
	}
	
	/// <summary>
	/// Takes the tip as a parameter so both the manual close and the automatic close act on one
	/// specific instance.
	/// </summary>
	IEnumerator CloseShopingBackTween(GameObject tip)
	{
		LeanTween.scale(tip,new Vector3(0.5f,0.5f,0.5f),0.3f);
		LeanTween.move(tip , tip.transform.position + new Vector3(0 ,-70 ,0) ,0.3f);
		yield return new WaitForSeconds(0.3f);
		Destroy(tip);
	}


	/// <summary>
	/// A public coroutine, so it runs only when a caller passes it to StartCoroutine. Example with
	/// delaytime 2: the word bounces in for 0.4 s and holds until 1.3 s (0.65 × 2). It then shrinks
	/// over 0.4 s and is destroyed at 2.0 s (1.3 + 0.35 × 2), after its tweens end.
	/// </summary>
	public IEnumerator PopUpResetTween(float delaytime)
	{
		if(resetWordObj == null)
		{
			yield break;
		}
		if(resetWordClone == null)
		{
            resetWordClone = (GameObject)Object.Instantiate(resetWordObj);
		}
		// The word starts 5 units below its prefab position at 30% scale and bounces to 5 units
		// above it. It then falls back to the prefab position while shrinking to zero.
		Vector3 oriPos = resetWordClone.transform.position;
		Vector3 oriScale = resetWordClone.transform.localScale;
		resetWordClone.transform.position -= new Vector3(0,5,0);
		resetWordClone.transform.localScale *= 0.3f;
		LeanTween.scale(resetWordClone,oriScale,0.4f).setEase(LeanTweenType.easeOutBounce);
		LeanTween.move(resetWordClone , oriPos + new Vector3(0,5,0),0.4f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(delaytime * 0.65f);
		LeanTween.scale(resetWordClone,Vector3.zero,delaytime * 0.2f).setEase(LeanTweenType.easeInBack);
		LeanTween.move(resetWordClone , oriPos,delaytime * 0.2f).setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds(delaytime * 0.35f);
		Destroy(resetWordClone);
	}
	
	/// <summary>
	/// Reuses one pointer and reactivates it if hidden. With into true, it sets the pointer's type
	/// and the localized text for wordId, then bounces to toPs. With into false, it only moves to
	/// toPs with an ease-in-back and keeps its current text.
	/// </summary>
	public void PopUpGuideTip (Vector3 toPs, float delayTime ,int wordId, bool into , GuideTipType type)
	{
		if(guideTip == null)
		{
			return;
		}
		if(guideTipClone == null)
		{
            guideTipClone = (GameObject)Object.Instantiate(guideTip);
		} else {
			guideTipClone.SetActive(true);
		}
		if (into) {
			guideTipClone.GetComponent<GuideEvent> ().SetType (type, TxTFiles.GetChineseString (wordId.ToString ()));
			LeanTween.move(guideTipClone,toPs,delayTime).setEase(LeanTweenType.easeOutBounce);
		} else {
			LeanTween.move(guideTipClone,toPs,delayTime).setEase(LeanTweenType.easeInBack);
		}
	}

	/// <summary>
	/// Places the pointer instantly, creating it if needed; unlike PopUpGuideTip, it does not
	/// reactivate a hidden pointer.
	/// </summary>
	public void SetGuiTipPos(Vector3 pos)
	{
		if(guideTip == null)
			return;
		if(guideTipClone == null)
		{
            guideTipClone = (GameObject)Object.Instantiate(guideTip);
		}
		guideTipClone.transform.position = pos;
	}
	
	public void DestroyGuideTip()
	{
		if(guideTipClone != null){
			Destroy(guideTipClone);
		}	
	}

	public void popfirstLoginPushTip()
	{
		if (firstLoginPushTip != null)
		{
            GameObject pop = (GameObject)Object.Instantiate(this.firstLoginPushTip);
			pop.transform.parent = transform;
			pop.GetComponent<firstLoginPushTip>().Init(transformOriPos);
		}
	}
}
