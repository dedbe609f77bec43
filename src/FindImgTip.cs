/*
 * An offer popup whose buy button starts a shop purchase. payFindImgTipSucceed and
 * payFindImgTipFail end the offer after a purchase, each tweening the tip out and answering
 * JMFUtils.gameTip, while CloseClick answers no and destroys the tip at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Offer shown when a hidden-picture level runs out of moves: the hint (shop 107) uncovers the
/// shaded cells over the picture. The answer goes out through JMFUtils.gameTip.
/// </summary>
public class FindImgTip : MonoBehaviour
{
    private const int goodsID = 107;
    private Vector3 transformOriPos;

    public float moveOutSpeed = 0.5f;

    void Start()
    {
        JMFUtils.findImg = this;
    }

    public void Init(Vector3 pos)
    {
        // Init must come before a payment result, as the move-out target is 55 units below this
        // position.
        transformOriPos = pos;
    }

    public void BuyClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.shopDataMgr.BuyItem(goodsID);
    }

    public void payFindImgTipSucceed()
    {
        GameManager gm = JMFUtils.gm;
        foreach (Board b in gm.board)
        {
            // Only shaded cells marked as lying over the picture are cleared, each set to the
            // basic panel at its full durability.
            if (b.hasImg && b.panel != null && b.panel.pnd == gm.shadedPanel)
            {
                gm.SetPanel(b, gm.basicPanel, gm.basicPanel.durability);
            }
        }
        // Play resumes before the tip leaves, and the answer goes out while it moves away.
        GameStateManager.SetGameState(GameState.OnGame);
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f)));
        JMFUtils.gameTip(true);
    }

    public void payFindImgTipFail()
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
