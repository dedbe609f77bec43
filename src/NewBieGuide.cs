/*
 * Runs a one-time guide for each level. If the save has no guide record for the loaded level, it
 * blocks input and shows each text id in wordIds in turn at InPos, moving on at each
 * JMFUtils.guideTip event. After the last step, or when BreakGuide is called from outside, it
 * unhooks itself, closes the block, records the level and saves.
 */
using UnityEngine;

/// <summary>
/// 新手指引：关卡的指引没做过时，依次弹出wordIds的文字，“下一步”前进，做完或跳过即记为完成并存档
/// </summary>
public class NewBieGuide : MonoBehaviour
{
    public int[] wordIds;
    public float tweenTime = 0.5f;
    private Transform inPos;
    private string levelName;
    /// <summary>
    /// Index into wordIds of the text now on screen; it starts at 0 and is never reset.
    /// </summary>
    private int step;

    void Awake()
    {
        JMFUtils.newBieGuide = this;
    }

    void Start()
    {
        levelName = Application.loadedLevelName;
        if (JMFUtils.UserMgr.CheckGuide(levelName))
        {
            return;
        }
        inPos = transform.FindChild("InPos");
        JMFUtils.isGuide = true;
        // Subscribed only on the path that shows the guide; BreakGuide removes the same handler.
        JMFUtils.guideTip += NextStep;
        JMFUtils.PopUpControl.PopUp(PopBlockType.guide, true, -10f);
        JMFUtils.AllGameTipUI.SetGuiTipPos(transform.FindChild("OutPos").position);
        ShowStep();
    }

    private void ShowStep()
    {
        JMFUtils.AllGameTipUI.PopUpGuideTip(inPos.position, tweenTime, wordIds[step], true, GuideTipType.OnlyWord);
    }

    private void NextStep()
    {
        step++;
        // With three ids, the third NextStep call makes step 3 and ends the guide.
        if (step < wordIds.Length)
        {
            ShowStep();
        }
        else
        {
            BreakGuide();
        }
    }

    public void BreakGuide()
    {
        JMFUtils.isGuide = false;
        JMFUtils.guideTip -= NextStep;
        JMFUtils.AllGameTipUI.DestroyGuideTip();
        JMFUtils.PopUpControl.PopUp(PopBlockType.guide, false);
        JMFUtils.UserMgr.SetGuide(levelName);
        JMFUtils.ahiveMgr.SaveData();
    }
}
