/*
 * Runs the offer panel carried by the add-five-steps prefab. Once started, it counts down each
 * second and destroys itself after the count passes zero. Init asks the shop for the payment mode,
 * and setMode swaps the buy button for a free button on "GIFT". Clicking stops the countdown and
 * buys goods 108 in the current mode. payPassLevSuccessed then forces the level through with three
 * stars and animates the panel out.
 */
using UnityEngine;
using System.Collections;

public class PassLevTip : MonoBehaviour {

	private const int goodsID = 108;

	private string cpinfo;
	private int payResult;

	private Vector3  tipPos;
	private Vector3  transformOriPos;

	private tk2dTextMesh couTimeTxt;
	private Transform  txtcTime;
	private ShopInfo info;
	private OrderInfo passLev = new OrderInfo();
	public float moveOutSpeed = 0.5f;
	private long fixedTime = 16; 

    private string mode = "PAY";

	void Start () {

		JMFUtils.passLev = this;
		txtcTime = transform.Find ("countTimeDown");
		couTimeTxt = txtcTime.GetComponent<tk2dTextMesh>();
		InvokeRepeating("CountDown",0,1.0f);
	}

	public void Init(Vector3 pos){
        transformOriPos = pos;
        // Resetting and adding makes this panel the sole receiver of the "Pass" mode answer until
        // another popup resets BOGResult.
        JMFUtils.BOGResult = null;
        JMFUtils.BOGResult += setMode;
        JMFUtils.shopDataMgr.sendActionGetMode("Pass", false);
	}

    public void setMode(string mode)
    {
        this.mode = mode;
        if (mode.Equals("GIFT"))
        {
            transform.FindChild("buyPassitem").gameObject.SetActive(false);
            transform.FindChild("freeBtn2").gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Example: the first call at time 0 shows 15, and the call that reaches -1 shows -1 and
	/// destroys the panel, about 16 s after Start.
	/// </summary>
	void CountDown () {
		
		fixedTime--;
		couTimeTxt.text = fixedTime.ToString();
		// The body always breaks, so it runs at most once per tick.
		while(fixedTime < 0){
            Destroy(this.gameObject); // self destroy;

			JMFUtils.gameTip(false);
			break;
		}
	}

	public void stopCount(){
		CancelInvoke("CountDown");
	}

	public void passLevelClick(){

		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		stopCount();
        
        JMFUtils.shopDataMgr.BuyItem(goodsID, 1 , this.mode);

	}

	/// <summary>
	/// Sets the forced-pass flag and three stars before calling isFroceThrough, then slides the
	/// panel 55 units below its reference position and destroys it.
	/// </summary>
	public void payPassLevSuccessed(){
		JMFUtils.lsMgr.ForceThrough = 1;
		JMFUtils.winFailUIcontrol.starnum = 3; 
		JMFUtils.wc.isFroceThrough();
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0, 55, 0), false));
	}

	public void payPassLevFail(){

	}

	private void payIMErrorBack(int errorNum)
	{
		JMFUtils.transAtionBack -= payIMErrorBack;
		
		if (errorNum == -1)
		{
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
		}
		else if (errorNum == -2)
		{
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
		}
		else if (errorNum == 10001) {
			JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
		}

		JMFUtils.gameTip(false);
	}

	private IEnumerator MoveOutTween(Vector3 to, bool active = false)
	{
		LeanTween.move(this.gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBounce);
		LeanTween.scale(this.gameObject, new Vector3(0.2f, 0.2f, 1), moveOutSpeed);
		yield return new WaitForSeconds(moveOutSpeed);
		if (!active)
			Destroy (this.gameObject); // self destroy;
	}

}
