/*
 * Turns a press-and-drag on this collider into horizontal map movement. ButtonDown hooks
 * UpdateBtnPosition into the tk2d manager's per-input-update event and records the gap between the
 * touch point and the object. Each update then passes the horizontal distance from the object to
 * the offset-corrected finger position to mapMoveControl.DrapHand. ButtonRelease unhooks the
 * handler, and the total horizontal travel since the press decides between a fling (MoveMapHand)
 * and a snap-back (MoveBack). isBtnActive keeps the handler from being subscribed twice.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(tk2dUIItem))]
public class DragMap : MonoBehaviour {
    public tk2dUIItem uiItem;
    public tk2dUIManager uiManager;
    Vector3 offset = Vector3.zero;
    Vector3 smoothTargetPos = Vector3.zero;
    Vector3 smoothVelocity = Vector3.zero;
    public float smoothTime = 0.15f;
    private bool isBtnActive = false;
    private float preMouseX = 0f;
    private float curMouseX = 0f;
    private float startPosX = 0f;
    private float mouseIncrement;
    public bool ismoveX = false;
    public bool ismoveXY = false;
    public bool ismoveY = true;
    private float accelerated = 50f;
    public float maxFingerSpeed = 70f;
    Vector3 minPos;
    Vector3 maxPos;
    bool isbreakMove = false;

    Vector3 screenBottomWorldPos;
    Vector3 screenTopWorldPos;
    private Camera viewingCamera;
    private Vector3 worldPos;
    private float curScreenW;
    private float curScreenH;

    private float transformH = 0;

    // Use this for initialization
    void Start() {
        viewingCamera = Camera.main;
        curScreenH = Screen.height;
        curScreenW = Screen.width;

        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc != null) {
            transformH = bc.size.y;
        }
        // The z gap between this object and the camera is used as the ScreenToWorldPoint depth, so
        // screen edges map onto the object's own plane.
        float distance = transform.position.z - viewingCamera.transform.position.z;
        screenTopWorldPos = viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW * 0.5f, curScreenH, distance));
        screenBottomWorldPos = viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW * 0.5f, 0.0f, distance));


        // minPos lies below the start position by the collider height minus the visible world
        // height plus 20. For example, a height of 40 with 10 visible gives (40 - (10 + 20)) = 10
        // units lower.
        minPos = this.transform.position - new Vector3(0, (transformH - (screenTopWorldPos.y - screenBottomWorldPos.y + 20)), 0);
        maxPos = this.transform.position;

    }

    void OnEnable() {
        if (uiItem == null) {
            uiItem = GetComponent<tk2dUIItem>();
        }
        if (uiItem) {
            uiItem.OnDown += this.ButtonDown;
            uiItem.OnRelease += this.ButtonRelease;
        }

    }

    void OnDisable() {
        if (uiItem) {
            uiItem.OnDown -= this.ButtonDown;
            uiItem.OnRelease -= this.ButtonRelease;
        }
        // If the object is disabled mid-drag, this removes the update handler. The unsubscribe
        // only runs when Instance__NoCreate reports an existing manager.
        if (isBtnActive) {
            if (tk2dUIManager.Instance__NoCreate != null)
                tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            isBtnActive = false;
        }

    }

    void UpdateBtnPosition() {
        smoothTargetPos = CalculateNewPos();
        Vector3 distance = Vector3.zero;
        // y and z come from the current position, so the vector sent to DrapHand is purely
        // horizontal.
        distance = new Vector3(smoothTargetPos.x, this.transform.position.y, this.transform.position.z) - this.transform.position;
        JMFUtils.levelUI.levelUIControl.mapMoveControl.DrapHand(distance);

    }

    Vector3 CalculateNewPos() {
        Vector2 touchpos = uiItem.Touch.position;
        // preMouseX only advances when x actually changes, so it holds the previous distinct x
        // rather than a copy of the current one.
        if (curMouseX != touchpos.x) {
            preMouseX = curMouseX;
        }
        curMouseX = touchpos.x;

        worldPos = viewingCamera.ScreenToWorldPoint(new Vector3(touchpos.x, touchpos.y, this.transform.position.z - viewingCamera.transform.position.z));
        worldPos.z = this.gameObject.transform.position.z;

        // offset cancels the gap between the press point and the object's pivot, so the object
        // does not jump under the finger.
        worldPos += offset;

        return worldPos;
    }

    public void ButtonDown() {
        if (!isBtnActive) {
            // The subscription is guarded by isBtnActive, so a second press without a release does
            // not add the handler twice.
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        }
        JMFUtils.levelUI.levelUIControl.mapMoveControl.ButtonDown();
        isBtnActive = true;

        offset = Vector3.zero;
        // All three x trackers start at the press position. If no later update sees a new x, a
        // release finds curMouseX equal to startPosX.
        startPosX = curMouseX = preMouseX = (Input.mousePosition).x;


        // offset was zeroed just above, so this returns the raw finger world point. For an object
        // at x 5 and a finger at x 3, offset becomes 2.
        Vector3 pos = CalculateNewPos();
        offset = transform.position - pos;
    }


    public void ButtonRelease() {
        if (isBtnActive) {
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        }

        isBtnActive = false;
        float dis = 0;
        // An unchanged x since the press counts as a tap: the map snaps back and no fling is
        // started.
        if (curMouseX == startPosX) {
            StartCoroutine(JMFUtils.levelUI.levelUIControl.mapMoveControl.MoveBack());
            return;
        }
        curMouseX = Input.mousePosition.x;
        dis = curMouseX - startPosX;
        
        // Total travel over 3 pixels counts as a fling. A press at 100 and release at 140 gives
        // dis 40, passed to MoveMapHand; a release at 102 snaps back instead.
        if (Mathf.Abs(dis) > 3f) {

            JMFUtils.levelUI.levelUIControl.mapMoveControl.MoveMapHand(dis);

        } else {
            StartCoroutine(JMFUtils.levelUI.levelUIControl.mapMoveControl.MoveBack());

        }




    }

}
