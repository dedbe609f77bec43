/*
 * A popup that sets its text and buttons in Init and leaves only through MoveOutTween. That tween
 * drops the popup 55 units below its start, shrinks it and destroys it after moveOutSpeed seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 通用提示框：显示一段文字。normal 有确定/取消按钮，答案交给 JMFUtils.gameTip；
/// onlyString 点击背景关闭；autodispear 停留 stayTime 秒后自己消失
/// </summary>
public class CommonTip : MonoBehaviour
{
    private TipType curType;

    private Vector3 transformOriPos;

    public float scaleTweenSpeed = 0.3f;

    public float moveOutSpeed = 0.5f;

    public float stayTime = 1.5f;

    public void Init(string str, TipType type, Vector3 pos)
    {
        curType = type;
        transformOriPos = pos;
        // The given position is also the reference point for the move-out target.
        transform.position = pos;
        transform.FindChild("TipsTxt").GetComponent<tk2dTextMesh>().text = str;
        transform.FindChild("sureBtn").gameObject.SetActive(type == TipType.normal);
        transform.FindChild("cancelBtn").gameObject.SetActive(type == TipType.normal);

        // 从0.2倍弹出到原大小
        Vector3 oriScale = transform.localScale;
        transform.localScale = oriScale * 0.2f;
        LeanTween.scale(gameObject, oriScale, scaleTweenSpeed).setEase(LeanTweenType.easeOutBack);
        // With the default values, an autodispear tip is gone 2 seconds after Init: a 1.5 s stay
        // plus a 0.5 s move-out.
        if (type == TipType.autodispear)
        {
            StartCoroutine(AutoDispear());
        }
    }

    public void SureClick()
    {
        Answer(true);
    }

    public void CancelClick()
    {
        Answer(false);
    }

    public void BgClick()
    {
        // Background clicks close only text-only tips; normal tips need an answer.
        if (curType == TipType.onlyString)
        {
            StartCoroutine(MoveOutTween());
        }
    }

    private void Answer(bool sure)
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // The answer goes out at once while the tween runs, so the caller receives it before the
        // tip is destroyed.
        StartCoroutine(MoveOutTween());
        JMFUtils.gameTip(sure);
    }

    private IEnumerator AutoDispear()
    {
        yield return new WaitForSeconds(stayTime);
        yield return MoveOutTween();
    }

    private IEnumerator MoveOutTween()
    {
        LeanTween.move(gameObject, transformOriPos - new Vector3(0f, 55f, 0f), moveOutSpeed).setEase(LeanTweenType.easeInBack);
        LeanTween.scale(gameObject, new Vector3(0.2f, 0.2f, 1f), moveOutSpeed);
        yield return new WaitForSeconds(moveOutSpeed);
        Destroy(gameObject);
    }
}
