/*
 * Gift-code pop-up. Init parks the panel at (5, 5, 30), keeps the given position as the base of
 * the exit tween and finds the code text input. The get button sends the entered code to the
 * server as request 8701. The reply either grants gold and props or shows a failure tip. Network
 * errors show a tip chosen by code and then move the panel out and destroy it, as the close button
 * does, while Escape destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class firstLoginPushTip : MonoBehaviour {

    private GameObject getBtn;
    private GameObject closeBtn;
    private tk2dUIItem bgItem;
    private Vector3 oriScale;
    private Color OriColor;
    private Color txtOriColor;
    private tk2dSprite sprite;
    private TipType curType;
    private tk2dUITextInput giftCode;
    private Vector3 tipPos;
    private Vector3 transformOriPos;

    public float scaleTweenSpeed = 0.3f;
    public float moveOutSpeed = 0.5f;

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Destroy(gameObject);
            JMFUtils.PopUpControl.ClosePopUp();
        }
    }

    public void Init(Vector3 pos)
    {
        gameObject.SetActive(false);
        transform.position = new Vector3(5f, 5f, 30f);
        transformOriPos = pos;
        giftCode = (gameObject.transform.FindChild("giftCode/TextInput")).GetComponent<tk2dUITextInput>();
        gameObject.SetActive(true);
    }

    private IEnumerator ScaleTween(Vector3 to, bool bgEnabled = false, bool active = true)
    {
        LeanTween.scale(gameObject, to, scaleTweenSpeed);

        yield return new WaitForSeconds(scaleTweenSpeed);

        if (bgEnabled)
        {
            bgItem.enabled = true;
        }

        if (!active)
        {
            gameObject.SetActive(active);
        }
    }

    private IEnumerator MoveOutTween(Vector3 to, bool active = false)
    {
        LeanTween.move(gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(gameObject, new Vector3(0.2f, 0.2f, 1f), moveOutSpeed);

        yield return new WaitForSeconds(moveOutSpeed);

        if (!active)
        {
            Destroy(gameObject);
        }
    }

    string getTextfromUser(){
        // Null means no usable code, covering both a missing input and empty text.
        if (giftCode != null && giftCode.Text != ""){
            return giftCode.Text;
        }else {
            return null;
        }
    }

    public void getClick(){
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        getGift();
    }

    void getGift(){
        string codeNum = getTextfromUser();
        if(codeNum != null){
            ActionParam param = new ActionParam();
            param["CodeNum"] = codeNum;
            // The error handler is added on every send and removed when it runs or the reply
            // arrives, so each request registers one handler.
            JMFUtils.transAtionBack += checkErrorBack;
            Net.Instance.Send(8701, checkCallback, param, true); 

        }else{
            // An empty code gets the same tip text as a rejected one.
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10201"), TipType.autodispear);
        }
    }

    private void checkCallback(ActionResult actionResult){
        JMFUtils.transAtionBack -= checkErrorBack;
        if(actionResult != null && 
           actionResult.Get<int>("Available") == 0){
            JMFUtils.signInMgr.GiftforGold(100);
            JMFUtils.propDataMgr.SetProp(10, 10, false);
            JMFUtils.propDataMgr.SetProp(4, 10, false);
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10200"), TipType.autodispear);
        }else{
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10201"), TipType.autodispear);
        }
    }

    void checkErrorBack(int errorNum)
    {
        // Removes itself before handling so each failure is handled once; unlisted codes show no
        // tip but still close the panel.
        JMFUtils.transAtionBack -= checkErrorBack;
        if (errorNum == (int)ErrorCode.ConnectError)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
        }
        else if (errorNum == (int)ErrorCode.TimeOutError)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
        }
        else if (errorNum == 10001)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
        }

        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
        JMFUtils.PopUpControl.ClosePopUp();
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // Uses the same exit as a network error: the panel shrinks 55 units below the Init
        // position and is destroyed after moveOutSpeed seconds.
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
        JMFUtils.PopUpControl.ClosePopUp();
    }
}
