/*
 * Runs the revive offer shown during play. Start stores the instance in JMFUtils.revive, and Init
 * places the panel and fills the price label. Init then asks the shop manager for the "Revive"
 * purchase mode, and the reply arrives in setMode through BOGResult. BuyClick buys goods 106 in
 * that mode. payReviveSucceed and payReviveFail both tween the panel out and destroy it, while the
 * close button and Escape destroy it at once.
 */
using UnityEngine;
using System;
using System.Collections;


public class ReviveTip : MonoBehaviour
{
    private const int goodsID = 106;
    private GameObject buyBtn;
    private GameObject closeBtn;
    private tk2dTextMesh TxtCs;
    private Transform txtTr;
    private Vector3 txtOriPosition;
    private tk2dSprite sprite;
    private tk2dUIItem bgItem;
    private Vector3 oriScale;
    private string cpinfo;
    private Vector3 transformOriPos;
    private ShopInfo info;
    private OrderInfo lifeOrder = new OrderInfo();

    public float moveOutSpeed = 0.5f;

    /// <summary>
    /// Passed to BuyItem; stays "PAY" unless setMode stores a different reply.
    /// </summary>
    private string mode = "PAY";

    void Start()
    {
        JMFUtils.revive = this;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Destroy(gameObject);
        }
    }

    public void Init(Vector3 pos)
    {
        gameObject.SetActive(false);
        // The panel is hidden while it is moved to (0, 5, 30), and pos is recorded as the base of
        // the exit tween, whose target is 55 units below it.
        transform.position = new Vector3(0f, 5f, 30f);
        transformOriPos = pos;
        gameObject.SetActive(true);

        ((GameObject.Find("buyitem").transform).FindChild("coinimg")).GetComponent<tk2dSprite>().SetSprite("fish_rmb");
        ((GameObject.Find("buyitem").transform).FindChild("pricenum")).GetComponent<tk2dTextMesh>().text = "10";
        // Assigning null drops every earlier BOGResult subscriber, so the "Revive" mode reply
        // reaches only this tip's setMode.
        JMFUtils.BOGResult = null;
        JMFUtils.BOGResult += setMode;
        JMFUtils.shopDataMgr.sendActionGetMode("Revive", false);
    }

    public void setMode(string mode)
    {
        this.mode = mode;
        // Only "GIFT" changes the layout, swapping the priced button for the free one; any other
        // value is just stored.
        if (mode.Equals("GIFT"))
        {
            transform.FindChild("buyitem").gameObject.SetActive(false);
            transform.FindChild("freeBtn").gameObject.SetActive(true);
        }
    }

    public void BuyClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);

        JMFUtils.shopDataMgr.BuyItem(goodsID, 1, mode);
    }

    public void payReviveFail()
    {
        // Both outcomes shrink the panel to 0.2 while moving it; only success resumes play and
        // passes true to gameTip.
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
        JMFUtils.gameTip(false);
    }

    public void payReviveSucceed()
    {
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
        GameStateManager.SetGameState(GameState.OnGame);
        JMFUtils.gameTip(true);
    }

    private IEnumerator ScaleTween(bool bgEnabled = false, bool active = true)
    {
        LeanTween.scale(gameObject, Vector3.one, 0.7f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.7f);
    }

    private IEnumerator MoveOutTween(Vector3 to, bool active = false)
    {
        LeanTween.move(gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(gameObject, new Vector3(0.2f, 0.2f, 1f), moveOutSpeed);

        yield return new WaitForSeconds(moveOutSpeed);

        // Every caller in this class passes false, so the object is destroyed after moveOutSpeed
        // seconds.
        if (!active)
        {
            Destroy(gameObject);
        }
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.gameTip(false);
        // Skips the exit tween and reports false to gameTip, like the failure path.
        Destroy(gameObject);
    }

    // ui reaction
    void payIMErrorBack(int errorNum)
    {
        // Unsubscribes first so one error is handled once. The codes -1, -2 and 10001 each pick a
        // tip text, other codes show none, and all codes then take the failure exit.
        JMFUtils.transAtionBack -= payIMErrorBack;
        if (errorNum == -1)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
        }
        else if (errorNum == -2)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
        }
        else if (errorNum == 10001)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
        }

        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
        JMFUtils.gameTip(false);
    }
}
