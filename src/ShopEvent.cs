/*
 * Makes a shop list entry both draggable and tappable. Pressing subscribes UpdateBtnPosition to
 * tk2d input updates, so each update sends the touch's world y to shopUI.ItemLstMove. Releasing
 * unsubscribes and passes the last vertical change as a speed to AdJustLstPos. A tap that barely
 * moved shows a confirm tip and registers BuySure, which buys itemID when the player confirms.
 */
using UnityEngine;

/// <summary>
/// Shop event.
/// </summary>
public class ShopEvent : MonoBehaviour
{
    public tk2dUIItem uiItem;
    Transform parentTr;
    public tk2dUIManager uiManager;
    /// <summary>
    /// True while UpdateBtnPosition is subscribed, so that it is added and removed only once.
    /// </summary>
    bool isBtnActive = false;
    float preMouseY;
    float curMouseY;
    float startPosY;

    Vector3 offset = Vector3.zero;
    Camera viewingCamera;
    Vector3 worldPos;
    public int itemID;

    // Use this for initialization
    void Start()
    {
        parentTr = transform.parent;
        viewingCamera = Camera.main;
    }

    void OnEnable()
    {
        if (uiItem == null)
            uiItem = GetComponent<tk2dUIItem>();

        if (uiItem)
        {
            uiItem.OnDown += ButtonDown;
            uiItem.OnRelease += ButtonRelease;
            uiItem.OnClick += clickAction;
        }

    }

    void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnRelease -= ButtonRelease;

        }
        // When disabled mid-drag, drops the input subscription. Instance__NoCreate avoids creating
        // a manager during teardown.
        if (isBtnActive)
        {
            if (tk2dUIManager.Instance__NoCreate != null)
                tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            isBtnActive = false;
        }

    }

    void UpdateBtnPosition()
    {
        JMFUtils.shopUI.ItemLstMove(CalculateNewPos().y);
    }

    Vector3 CalculateNewPos()
    {
        Vector2 touchPos = uiItem.Touch.position;
        // preMouseY advances only when y changes, so holding still keeps the last real movement
        // for the release speed. The z depth is the camera-to-object distance, which maps the
        // touch onto this object's plane.
        if (curMouseY != touchPos.y)
        {
            preMouseY = curMouseY;
        }
        curMouseY = touchPos.y;
        worldPos = viewingCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, transform.position.z - viewingCamera.transform.position.z));

        worldPos.z = transform.position.z;
        worldPos += offset;
        return worldPos;
    }

    public void ButtonDown()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);

        if (!isBtnActive)
        {
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        }
        isBtnActive = true;
        // The offset is zeroed so that the raw touch position is measured. It is then set to
        // parent minus touch, so the list follows the finger without jumping.
        offset = Vector3.zero;

        Vector3 newPos = CalculateNewPos();
        curMouseY = preMouseY = startPosY = Input.mousePosition.y;
        offset = parentTr.position - newPos;
    }

    public void ButtonRelease()
    {
        if (isBtnActive)
        {
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        }
        isBtnActive = false;
        // No movement since the press means no inertia is applied.
        if (curMouseY == startPosY)
            return;

        curMouseY = Input.mousePosition.y;
        float speed = curMouseY - preMouseY;
        JMFUtils.shopUI.AdJustLstPos(speed);
    }

    /// <summary>
    /// 点击触发动作（必须在点击的状态下激活）
    /// </summary>
    public void clickAction()
    {
            // Movement of 3 pixels or less counts as a tap rather than a drag.
            if (Mathf.Abs(startPosY - Input.mousePosition.y) <= 3)
            {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10001"), TipType.normal);
            JMFUtils.gameTip += BuySure;
            }
            
    }

    public void BuySure(bool isbuy)
    {
        if (isbuy)
        {
            JMFUtils.shopDataMgr.BuyItem(itemID, 1, "PAY");
        }
        // Unsubscribes whatever the answer, so one confirmation leads to at most one purchase.
        JMFUtils.gameTip -= BuySure;
    }


}
