/*
 * Keeps the sound and music buttons in step with the saved settings. A click sets the setting
 * named by the button's type, applies it to AudioScript, then runs ShowButtons again.
 */
using UnityEngine;

/// <summary>
/// 音效、音乐开关（"Sound Buttons"）：子物体上的FXTracker把点击转来，按钮类型即要切到的状态；
/// 只显示能切换当前状态的按钮
/// </summary>
public class FXToggle : MonoBehaviour
{
    private FXTracker[] buttons;

    void Start()
    {
        // Inactive children are included, since ShowButtons hides the buttons that do not apply.
        buttons = GetComponentsInChildren<FXTracker>(true);
        ShowButtons();
    }

    public void slaveClick(soundButtonType type)
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        SettingInfo info = SettingDataManager.GetInstance().GetSettingData();
        switch (type)
        {
            case soundButtonType.FX_ON:
            case soundButtonType.FX_OFF:
                info.soundstate = type == soundButtonType.FX_ON;
                JMFUtils.audioScript.enableSoundFX = info.soundstate;
                break;
            case soundButtonType.MUSIC_ON:
            case soundButtonType.MUSIC_OFF:
                info.musicstate = type == soundButtonType.MUSIC_ON;
                JMFUtils.audioScript.toggleBGM(info.musicstate);
                break;
        }
        ShowButtons();
    }

    private void ShowButtons()
    {
        SettingInfo info = SettingDataManager.GetInstance().GetSettingData();
        foreach (FXTracker btn in buttons)
        {
            // A button shows when its target state differs from the current one: with effects on,
            // FX_ON is hidden and FX_OFF is shown.
            bool on = btn.IamA == soundButtonType.FX_ON || btn.IamA == soundButtonType.MUSIC_ON;
            bool fx = btn.IamA == soundButtonType.FX_ON || btn.IamA == soundButtonType.FX_OFF;
            btn.gameObject.SetActive(on != (fx ? info.soundstate : info.musicstate));
        }
    }
}
