/*
 * Registers itself with JMFUtils in Awake, which runs before Start hides the object, so the panel
 * can be reached while inactive; OpenPanel reactivates and tweens it in, then asks the platform,
 * and updateabout writes the answer into the txt child.
 */
using UnityEngine;

/// <summary>
/// 设置里的“关于”面板：本物体即面板，txt显示平台发来的说明文字
/// </summary>
public class AboutUI : MonoBehaviour
{
    private tk2dTextMesh aboutTxt;

    void Awake()
    {
        JMFUtils.aboutUI = this;
        aboutTxt = transform.FindChild("txt").GetComponent<tk2dTextMesh>();
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        JMFUtils.NorMalWindowTween(gameObject, transform.localPosition, 0.3f, true);
        // 向平台要说明文字，平台回调weiyunSDK.getstatment
        weiyunSDK.Instance.sendstatment();
    }

    public void ClosePanel()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        gameObject.SetActive(false);
    }

    public void updateabout(string msg)
    {
        aboutTxt.text = msg;
    }
}
