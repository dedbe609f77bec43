/*
 * Button handlers that play the click sound and then open or close the settings panel registered
 * in JMFUtils.settingUI, or return to the menu through the level manager.
 */
using UnityEngine;

public class SoundSettingEvent : MonoBehaviour {

    public void SettingClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.settingUI.OpenPanel();
        
    }

    public void SettingPanelClose()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.settingUI.ClosePanel();
    }

    public void QuitClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);

        JMFUtils.LeveDataMgr.BackMenu();
    }

    public void ChangeHeadImg()
    {
       
    }

}
