/*
 * Controls the settings panel. Start finds the panel, its in and out anchors and, in the main menu
 * scene only, the profile widgets, then hides the panel and registers itself in
 * JMFUtils.settingUI. OpenPanel places the panel at the out position, fills the profile fields,
 * refreshes the lower-left toggles, tweens it in and pauses the game. ClosePanel saves the
 * nickname, tweens the panel out and resumes play outside the main menu. MoveTween waits the full
 * tweenTime before hiding the panel and closing the popup.
 */
using UnityEngine;
using System.Collections;

public class SettingUIControl : MonoBehaviour
{
    private GameObject SettingObj;

    /// <summary>
    /// Start overwrites this with the component on the SettingPanel object, so a value set in the
    /// inspector does not last.
    /// </summary>
    public SettingUIControl settingUI;
    public float tweenTime=0.8f;
    private GameObject settingPanelObj;
    
    private Transform inPos;
    private Transform outPos;

    private Transform lowerLeftbtnTr;

    private tk2dUITextInput nicknameTxt;

    private tk2dTextMesh UserIDTxt;

    private GameObject userInputObj;
    private GameObject emptyInputObj;
    private tk2dTextMesh userInputTxt;

    private Transform headicon;

    private string levelName;

    void Start()
    {
        SettingObj=GameObject.Find("Setting");

        settingPanelObj=GameObject.Find("SettingPanel");
        settingUI=settingPanelObj.GetComponent<SettingUIControl>();

        inPos=SettingObj.transform.FindChild("InPos");
        outPos=SettingObj.transform.FindChild("OutPos");

        levelName=Application.loadedLevelName;
        
        
        lowerLeftbtnTr=settingPanelObj.transform.FindChild("LowerLeft");
        // Profile widgets are looked up only in the main menu scene; elsewhere they stay null, and
        // OpenPanel and getTextfromUser check the scene name or null before using them.
        if(levelName=="0 - main menu")
        {
    
        nicknameTxt=settingPanelObj.transform.FindChild("nameLabel/nickname/TextInput").GetComponent<tk2dUITextInput>();
        UserIDTxt=settingPanelObj.transform.FindChild("IDLabel/userID").GetComponent<tk2dTextMesh>();
        headicon=settingPanelObj.transform.FindChild("headIcon/headImg");
       
        }

        // Deactivating here makes OpenPanel's activeSelf check see the panel as closed the first
        // time.
        settingPanelObj.SetActive(false);

        JMFUtils.settingUI = this;

    }

    public void ClosePanel()
    {
        JMFUtils.audioScript.playSound (PlayFx.BUTTONCLICK);

        getTextfromUser();

        StartCoroutine(MoveTween(outPos.position, false));

        levelName = Application.loadedLevelName;

        if (!levelName.Equals("0 - main menu"))
        {
            GameStateManager.SetGameState(GameState.OnGame);
        }


    }

    public void RePlay()
    {
        JMFUtils.audioScript.playSound (PlayFx.BUTTONCLICK);

        JMFUtils.LeveDataMgr.RePlayLevel();
    }

    public void OpenPanel()
    {
        // While the panel is shown, a second open does nothing, which also skips the popup and the
        // pause state.
        if (settingPanelObj.activeSelf) return;

        settingPanelObj.transform.position=outPos.position;
        settingPanelObj.SetActive(true);

        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, -10f);

        if(levelName=="0 - main menu")
        {
        UserIDTxt.text = JMFUtils.loginMgr.curUserID;
        nicknameTxt.inputLabel.text = JMFUtils.UserMgr.name;
        nicknameTxt.emptyDisplayText = JMFUtils.UserMgr.name;

        string str = nicknameTxt.Text;
                
        string headid = JMFUtils.UserMgr.headID;

        // Head IDs "0" to "3" map to head019 to head022; any other value, null included, gets
        // head023.
        if (headid == "0")
        {
            headicon.GetComponent<tk2dSprite>().SetSprite("head019");
        }
        else if (headid == "1")
        {
            headicon.GetComponent<tk2dSprite>().SetSprite("head020");
        }
        else if (headid == "2")
        {
            headicon.GetComponent<tk2dSprite>().SetSprite("head021");
        }
        else if (headid == "3")
        {
            headicon.GetComponent<tk2dSprite>().SetSprite("head022");
        }
        else
        {
            headicon.GetComponent<tk2dSprite>().SetSprite("head023");
        }
        }
    
        lowerLeftbtnTr.GetComponent<LowerLeftBtn>().InitBtn();

        StartCoroutine(MoveTween(inPos.position, true));

        GameStateManager.SetGameState(GameState.GamePause);
    }
    IEnumerator MoveTween(Vector3 to, bool show)
    {
        // Pauses any tween still running on the panel before the new one starts.
        LeanTween.pause(settingPanelObj);

        if(!show)
        {
         // The move uses 0.4 of tweenTime, so the default 0.8 gives 0.32 seconds.
         JMFUtils.NorMalWindowTween(settingPanelObj, to, tweenTime * 0.4f,false);
        }
        else
        {
         JMFUtils.NorMalWindowTween(settingPanelObj, to, tweenTime * 0.4f, true);
        }

        // Waiting the full tweenTime, longer than the 0.32-second move, hides the panel only after
        // it has moved out.
        yield return new WaitForSeconds(tweenTime);

        if (!show)
        {
            Clear();
            settingPanelObj.SetActive(false);

            JMFUtils.PopUpControl.ClosePopUp();
        }
    }

    public void getTextfromUser()
    {
        // An empty input keeps the stored name, but the save below runs either way.
        if(nicknameTxt!=null&&nicknameTxt.Text!=string.Empty)
        {
           JMFUtils.UserMgr.name=nicknameTxt.Text;
        }

        JMFUtils.ahiveMgr.SaveData();

    }

    public void Clear()
    {
    }

    public void moregameClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.serviceUI.OpenPanel();
    }

    public void aboutClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.aboutUI.OpenPanel();
    }
}
