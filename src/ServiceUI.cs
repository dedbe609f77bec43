/*
 * Registers itself as JMFUtils.serviceUI in Awake and hides itself in Start. OpenPanel shows it
 * with a pop-in tween at its own position, and ClosePanel hides it.
 */
using UnityEngine;

/// <summary>
/// 设置里的客服面板：本物体即面板
/// </summary>
public class ServiceUI : MonoBehaviour
{
    void Awake()
    {
        JMFUtils.serviceUI = this;
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        JMFUtils.NorMalWindowTween(gameObject, transform.localPosition, 0.3f, true);
    }

    public void ClosePanel()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        gameObject.SetActive(false);
    }
}
