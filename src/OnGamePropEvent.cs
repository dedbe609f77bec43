/*
 * Handles a level's prop button. Pressing the prop already in hand puts one back. With nothing in
 * hand and the game able to act, one is taken from the pack and given to PropManager.UseProp. With
 * none owned, the in-level shop opens on the item holding only this prop. Move, time and shuffle
 * props also show a tip for tipTime seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 关卡中的道具按钮：背包里有就取出一个使用（锤子、魔法棒、扳手等下一次点格子），再点一次放回背包；
/// 没有就弹出关卡中的购买框，卖的是只含这个道具的商品。加步数、加时间、乱序使用时显示道具提示
/// </summary>
public class OnGamePropEvent : MonoBehaviour
{
    public int propId;
    public PopUpTips popUpTips;
    public float tipTime = 1f;

    public void OnClickProp()
    {
        PropManager propMgr = JMFUtils.gm.PropMgr;
        PropInfo info = JMFUtils.propDataMgr.GetPropInfoFromID(propId);
        PropType type = info.type;
        // This path also falls through to UseProp below, which switches curState back to none for
        // aimed props.
        if (propMgr.curState == type)
        {
            JMFUtils.propDataMgr.SetProp(propId, 1, true);
        }
        else if (propMgr.curState != PropType.none || !JMFUtils.gm.CanAct())
        {
            return;
        }
        else if (!JMFUtils.propDataMgr.UseProp(propId, -1))
        {
            ShopInfo item = JMFUtils.shopDataMgr.GetSaveData().Find(s => s.canUpdateInPack && s.propLst.Count == 1 && s.propLst[0].id == propId);
            JMFUtils.AllGameTipUI.onGameShopUI(item.id);
            return;
        }
        propMgr.UseProp(info);
        if (type == PropType.addMoves || type == PropType.addTime || type == PropType.fishReset)
        {
            StartCoroutine(ShowTip(type));
        }
    }

    IEnumerator ShowTip(PropType type)
    {
        popUpTips.SetPropTip(type, true);
        yield return new WaitForSeconds(tipTime);
        popUpTips.SetPropTip(type, false);
    }
}
