using UnityEngine;
using System.Collections;

/// <summary>
/// Offer shown when the moves run out: five more steps (shop 105). Shares its prefab with
/// PassLevTip; the answer goes out through JMFUtils.gameTip.
/// </summary>
public class Add5StepsTip : MonoBehaviour
{
    private const int goodsID = 105;
    private const int addStepNum = 5;
    private Vector3 transformOriPos;

    public float moveOutSpeed = 0.5f;

    void Start()
    {
        JMFUtils.add5Steps = this;
    }

    public void Init(Vector3 pos)
    {
        transformOriPos = pos;
    }

    public void BuyClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // The pass countdown on the same tip would end the level while the purchase is under way.
        GetComponent<PassLevTip>().stopCount();
        JMFUtils.shopDataMgr.BuyItem(goodsID);
    }

    public void payAdd5SteptSucceed()
    {
        JMFUtils.wc.AddMoves(addStepNum);
        GameStateManager.SetGameState(GameState.OnGame);
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f)));
        JMFUtils.gameTip(true);
    }

    public void payAdd5SteptFail()
    {
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f)));
        JMFUtils.gameTip(false);
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.gameTip(false);
        Destroy(gameObject);
    }

    private IEnumerator MoveOutTween(Vector3 to)
    {
        LeanTween.move(gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(gameObject, new Vector3(0.2f, 0.2f, 1f), moveOutSpeed);
        yield return new WaitForSeconds(moveOutSpeed);
        Destroy(gameObject);
    }
}
