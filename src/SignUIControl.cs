/*
 * Drives the sign-in panel: maps the day buttons, slides the panel in and out, and redraws each
 * day's reward and state from SignInManager. Start registers itself as JMFUtils.signUI, maps each
 * OneSign child by the digit after its name and hands that digit to the button's OneDaySignEvent.
 * A day click stores the digit in curClickDay and asks SignInManager to sign in; on success
 * SignBackUIUpdate stamps that button and spawns SignEffect. OpenBtn and CloseBtn run MoveTween
 * between the InPos and OutPos markers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SignUIControl : MonoBehaviour
{
    private Vector3 outPos;

    private Vector3 IntPos;

    private GameObject signWindowObj;

    private Transform signTransform;

    /// <summary>
    /// Keys are single digits, so at most ten day buttons, 0 to 9, can be mapped.
    /// </summary>
    private Dictionary<string, Transform> signObjDc = new Dictionary<string, Transform>();

    public GameObject SignEffect;

    /// <summary>
    /// Set by ClickSignBtn and read by SignBackUIUpdate to find the button the server reply applies
    /// to.
    /// </summary>
    public string curClickDay;

    /// <summary>
    /// Total wait in MoveTween; the slide itself uses 40 percent of it to close and 60 percent to
    /// open.
    /// </summary>
    public float tweenTime = 0.8f;

    // Use this for initialization
    void Start()
    {
        JMFUtils.signUI = this;
        outPos = transform.FindChild("OutPos").transform.position;
        IntPos = transform.FindChild("InPos").transform.position;
        signTransform = transform.FindChild("SignPanel");
        signWindowObj = signTransform.gameObject;

        Transform[] allChild = signTransform.FindChild("BtnLst").GetComponentsInChildren<Transform>();
        foreach (Transform child in allChild)
        {
            // Only eight-character names starting with OneSign qualify, e.g. OneSign3 gives key 3
            // while OneSign10 is skipped; Add throws on a repeated digit.
            if (child.name.Length == 8 && child.name.Substring(0, 7) == "OneSign")
            {
                string num = child.name.Substring(7, 1);
                signObjDc.Add(num, child);
                child.GetComponent<OneDaySignEvent>().Init(num);
            }
        }
        // Hidden once mapped; OpenBtn activates it again.
        signWindowObj.SetActive(false);
    }

    /// <summary>
    /// 主界面签到按钮：打开签到界面，今天未签到时向服务器取签到次数
    /// </summary>
    public void SignBtnClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.signInMgr.OpenSign();
    }

    public void CloseBtn()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        StartCoroutine(MoveTween(outPos, false));
        JMFUtils.shopDataMgr.sendActionGetMode("LuxuryPkg", true);
    }

    public void OpenBtn()
    {
        signWindowObj.SetActive(true);
        // Redraws from the current count before the slide; SignInQCallback redraws again if a
        // server query was sent.
        SignUpdate();
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 15f);

        // Snapped to the OutPos marker first so each slide starts from the same place.
        signTransform.position = outPos;
        StartCoroutine(MoveTween(IntPos, true));
    }

    /// <summary>
    /// 获取签到信息之后，更新
    /// </summary>
    public void SignUpdate()
    {
        int width = signObjDc.Count;
        int xDay = JMFUtils.signInMgr.GetSignNum();

        for (int i = 0; i < width; i++)
        {
            // Assumes keys 0 to width - 1 all exist and that each has a reward row in
            // SignInManager.
            Transform timeTr = signObjDc[i.ToString()];
            OneSignData data = JMFUtils.signInMgr.GetSignData(i);

            // Multi-award days show the row's own image and no number; single-award days show the
            // prop picture and count, which needs at least one award and an integer id.
            if (data.awardLst.Count > 1)
            {
                if (data.imgName != string.Empty)
                {
                    timeTr.FindChild("FrontPic").GetComponent<tk2dSlicedSprite>().SetSprite(data.imgName);
                }
                else
                {
                    timeTr.FindChild("FrontPic").GetComponent<tk2dSlicedSprite>().SetSprite(string.Empty);
                }
                timeTr.FindChild("Numtxt").GetComponent<tk2dTextMesh>().text = string.Empty;

            }
            else
            {
                AwardItems awd = data.awardLst[0];
                PropInfo proInfo = JMFUtils.propDataMgr.GetPropInfoFromID(int.Parse(awd.id));
                if (proInfo != null)
                {
                    timeTr.FindChild("FrontPic").GetComponent<tk2dSlicedSprite>().SetSprite(proInfo.imgName);
                    timeTr.FindChild("Numtxt").GetComponent<tk2dTextMesh>().text = awd.num.ToString();
                }
                else
                {
                    timeTr.FindChild("FrontPic").GetComponent<tk2dSlicedSprite>().SetSprite(string.Empty);
                    timeTr.FindChild("Numtxt").GetComponent<tk2dTextMesh>().text = string.Empty;
                }
            }


            // Days before the count are stamped and disabled; the day equal to the count is
            // clickable only if today is unsigned, else greyed; later days are greyed and
            // disabled. E.g. count 3 unsigned: days 0 to 2 stamped, day 3 open, day 4 onward
            // greyed.
            if (i < xDay)
            {
                timeTr.FindChild("haveSignPic").gameObject.SetActive(true);
                timeTr.gameObject.GetComponent<BoxCollider>().enabled = false;
                timeTr.FindChild("blackPic").gameObject.SetActive(false);
            }
            else if (xDay == i)
            {
                if (!JMFUtils.signInMgr.todaySign)
                {
                    timeTr.FindChild("haveSignPic").gameObject.SetActive(false);
                    timeTr.gameObject.GetComponent<BoxCollider>().enabled = true;
                    timeTr.FindChild("blackPic").gameObject.SetActive(false);
                }
                else
                {
                    timeTr.FindChild("haveSignPic").gameObject.SetActive(false);
                    timeTr.gameObject.GetComponent<BoxCollider>().enabled = false;
                    timeTr.FindChild("blackPic").gameObject.SetActive(true);
                }
            }
            else
            {
                timeTr.FindChild("haveSignPic").gameObject.SetActive(false);
                timeTr.gameObject.GetComponent<BoxCollider>().enabled = false;
                timeTr.FindChild("blackPic").gameObject.SetActive(true);
            }
        }

    }

    public void ClickSignBtn(string dayId)
    {
        curClickDay = dayId;
        JMFUtils.audioScript.playSound(PlayFx.SignSound);
        JMFUtils.signInMgr.StartSignIN();
    }

    /// <summary>
    /// 签到后后台成功之后的签到界面美工特效更新
    /// </summary>
    public void SignBackUIUpdate()
    {
        // Only the button stored by ClickSignBtn changes; the rest of the row keeps its last
        // state.
        Transform btn = signObjDc[curClickDay];
        btn.FindChild("haveSignPic").gameObject.SetActive(true);
        btn.gameObject.GetComponent<BoxCollider>().enabled = false;

        // The effect is placed 2 units up and -5 on z from the button.
        Instantiate(SignEffect, btn.transform.position + new Vector3(0, 2f, -5), Quaternion.identity);
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <returns></returns>
    private IEnumerator MoveTween(Vector3 to, bool show)
    {
        // Pauses any tween already on the window so an open and a close do not run together.
        LeanTween.pause(signWindowObj);
        if (!show)
        {
            JMFUtils.NorMalWindowTween(signWindowObj, to, tweenTime * 0.4f, false);
        }
		else
		{
			JMFUtils.NorMalWindowTween(signWindowObj, to, tweenTime * 0.6f, true);
		}
        // Waits the full tweenTime, longer than either slide, before acting.
        yield return new WaitForSeconds(tweenTime);
        if (!show)
        {
            // Only a close clears, hides the window and releases the popup block.
            Clear();
            signWindowObj.SetActive(false);
            JMFUtils.PopUpControl.ClosePopUp();
        }
    }

    private void Clear()
    {

    }
}
