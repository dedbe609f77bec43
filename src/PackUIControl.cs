/*
 * Opens and closes the pack window and fills its slots. SwitchPack refills the slots, then slides
 * the window in from OutPos to InPos behind a normal-window block. On close it removes any open
 * prop tips, slides the window out, and after tweenTime hides it and closes the popup. Each slot's
 * OnClickPropEvent gets the prop's id, text and position, and its clicks return through
 * OnClickProp to the tip popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 背包界面：打开/关闭背包窗口，列出玩家拥有的道具，点击道具弹出道具说明
/// </summary>
public class PackUIControl : MonoBehaviour
{
    private GameObject packWindow;

    private Transform inPosTr;

    private Transform outPosTr;

    private Transform propLstTr;            //道具格子 oneProp0、oneProp1……

    public float tweenTime = 0.8f;

    public int rowNum = 4;                  //每行的格子数，最右一列的说明框靠右显示

    void Awake()
    {
        JMFUtils.packUI = this;
    }

    void Start()
    {
        packWindow = transform.FindChild("PackWindow").gameObject;
        inPosTr = transform.FindChild("InPos");
        outPosTr = transform.FindChild("OutPos");
        propLstTr = packWindow.transform.FindChild("PropLst");
        // Hidden at start, so the first SwitchPack call opens it.
        packWindow.SetActive(false);
    }

    /// <summary>
    /// 背包关着就打开，开着就关上
    /// </summary>
    public void SwitchPack()
    {
        if (!packWindow.activeSelf)
        {
            ShowProps();
            packWindow.transform.localPosition = outPosTr.localPosition;
            packWindow.SetActive(true);
            JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 15);
            StartCoroutine(MoveTween(inPosTr.localPosition, true));
        }
        else
        {
            ClearPropTig();
            JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, false, 15);
            StartCoroutine(MoveTween(outPosTr.localPosition, false));
        }
    }

    IEnumerator MoveTween(Vector3 to, bool show)
    {
        // The slide takes 60% of tweenTime when opening and 40% when closing. With 0.8 that is
        // 0.48 s and 0.32 s, while the wait below is the full 0.8 s.
        JMFUtils.NorMalWindowTween(packWindow, to, show ? tweenTime * 0.6f : tweenTime * 0.4f, show);
        yield return new WaitForSeconds(tweenTime);
        if (!show)
        {
            packWindow.SetActive(false);
            JMFUtils.PopUpControl.ClosePopUp();
        }
    }

    /// <summary>
    /// 按存档顺序把数量大于0的道具放进格子，多余的格子隐藏
    /// </summary>
    public void ShowProps()
    {
        // Only props with a count above zero get a slot, in the order they appear in the save.
        List<userProp> props = JMFUtils.propDataMgr.GetSaveData().FindAll(p => p.propCnt > 0);
        int i = 0;
        foreach (Transform slot in propLstTr)
        {
            if (i < props.Count)
            {
                PropInfo info = JMFUtils.propDataMgr.GetPropInfoFromID(props[i].propID);
                slot.gameObject.SetActive(true);
                slot.FindChild("propimg").GetComponent<tk2dSprite>().SetSprite(info.imgName);
                slot.FindChild("numtxt").GetComponent<tk2dTextMesh>().text = props[i].propCnt.ToString();
                // The last flag is true for the rightmost column: with rowNum 4, slots 3, 7, 11
                // and so on get it.
                slot.GetComponent<OnClickPropEvent>().Init(info.id.ToString(), info.describe, slot.position, i % rowNum == rowNum - 1);
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
            // i counts every child slot, so all slots past the number of props are hidden.
            i++;
        }
    }

    public void ClearPropTig()
    {
        foreach (PropTip tip in JMFUtils.AllGameTipUI.GetComponentsInChildren<PropTip>())
        {
            Destroy(tip.gameObject);
        }
    }

    public void OnClickProp(string id, string desc, Vector3 pos, bool isRight)
    {
        JMFUtils.AllGameTipUI.PopPropTip(id, desc, pos, isRight);
    }
}
