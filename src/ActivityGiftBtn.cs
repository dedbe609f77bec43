/*
 * Animates and handles two gift buttons under this object. Start finds the "newbieBtn" and
 * "deluxeBtn" children, shows and pulses the newbie one only while the PlayerPrefs key "NG" is
 * absent, and pulses the deluxe one a second later. Each click handler plays the button sound and
 * opens its popup through JMFUtils.AllGameTipUI.
 */
using UnityEngine;
using System.Collections;

public class ActivityGiftBtn : MonoBehaviour {
    Transform mNewbieGiftBtnTr;
    Transform mDeluxeGiftBtnTr;


    private void Start() {

        mNewbieGiftBtnTr = this.transform.Find("newbieBtn");

        // A stored "NG" key marks the newbie pack as already bought (see NewbieGiftBtnClick), so
        // the button is neither activated nor animated.
        if(!PlayerPrefs.HasKey("NG"))
        {
        if (mNewbieGiftBtnTr != null) {
            mNewbieGiftBtnTr.gameObject.SetActive(true);
            StartCoroutine(TweenAmiNewbie(mNewbieGiftBtnTr));
        }
}


        mDeluxeGiftBtnTr = this.transform.Find("deluxeBtn");
        StartCoroutine(TweenAmiDeluxe(mDeluxeGiftBtnTr));
    }

    IEnumerator TweenAmiNewbie(Transform tr) {
        if (tr != null) {
            // Starting at 0.96 by 0.9 and ping-ponging to 1 with an elastic ease gives a repeating
            // pulse. The tween keeps looping on its own after the coroutine finishes.
            tr.localScale = new Vector3(0.96f, 0.9f, 1);
            LeanTween.scaleX(tr.gameObject, 1, 1.5f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();
            LeanTween.scaleY(tr.gameObject, 1, 1.5f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();

            yield return new WaitForSeconds(1.5f);
        }
        else {
            yield return 0;
        }
    }

    IEnumerator TweenAmiDeluxe(Transform tr) {
        if (tr != null) {
            yield return new WaitForSeconds(1f);
            tr.localScale = new Vector3(0.96f, 0.9f, 1);
            LeanTween.scaleX(tr.gameObject, 1, 1.5f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();
            LeanTween.scaleY(tr.gameObject, 1, 1.5f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();

            yield return new WaitForSeconds(1.5f);
        }
        else {
            yield return 0;
        }
    }

    void OnDestroy() {
        mNewbieGiftBtnTr = null;
        mDeluxeGiftBtnTr = null;
    }


    /// <summary>
    /// 豪华礼包点击
    /// </summary>
    public void DeluxeGiftBtnClick() {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.AllGameTipUI.PopDeluxeGiftTip(3);
    }

    /// <summary>
    /// 新手礼包点击
    /// </summary>
    public void NewbieGiftBtnClick() {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        if(PlayerPrefs.HasKey("NG"))
        {
            JMFUtils.AllGameTipUI.PopGameTip("你已经购买过新手礼包了！不能再次购买", TipType.onlyString);
       } else {
            // Clearing BOGResult first stops repeated clicks from adding PopnewGiftUI to it more
            // than once.
            JMFUtils.BOGResult = null;
            JMFUtils.BOGResult += JMFUtils.AllGameTipUI.PopnewGiftUI;
            JMFUtils.AllGameTipUI.PopNewbieGiftTip();
        }
    }
}
