/*
 * Backs the Use button on a prop's description box. UseClick spends one energy bottle for
 * vigorPerBottle vigor and refreshes the pack, then destroys the parent box whatever happened.
 */
using UnityEngine;

/// <summary>
/// 道具说明框上的“使用”按钮：在背包里使用道具（能量瓶恢复体力），用后刷新背包并关闭说明框
/// </summary>
public class OnClickUseBtn : MonoBehaviour
{
    private string propId;

    public int vigorPerBottle = 5;      //一个能量瓶恢复的体力

    public void Init(string id)
    {
        propId = id;
    }

    public void UseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        int id = int.Parse(propId);
        PropInfo info = JMFUtils.propDataMgr.GetPropInfoFromID(id);
        // Any other prop type, or a bottle with none left, changes nothing, but the box still
        // closes.
        if (info.type == PropType.vigorBottle && JMFUtils.propDataMgr.UseProp(id, -1))
        {
            // UpdateVigorNum 会存档
            JMFUtils.UserMgr.UpdateVigorNum(vigorPerBottle, true);
            JMFUtils.packUI.ShowProps();
        }
        Destroy(transform.parent.gameObject);
    }
}
