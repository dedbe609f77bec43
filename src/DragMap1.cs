/*
 * Vertical counterpart of the horizontal drag handler, with the same press, per-update, release
 * flow but tracking y. On release it returns silently if y never changed, with no snap-back. The
 * fling is judged by the last step of the drag rather than total travel, with a 1.5 pixel
 * threshold.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(tk2dUIItem))]
public class DragMap1 : MonoBehaviour {
    public tk2dUIItem uiItem;
    public tk2dUIManager uiManager;
    Vector3 offset = Vector3.zero;
    Vector3 smoothTargetPos = Vector3.zero;
    Vector3 smoothVelocity = Vector3.zero;
    public float smoothTime = 0.15f;
    private bool isBtnActive = false;
    private float preMouseY = 0f;
    private float curMouseY = 0f;
    private float startPosY = 0f;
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
        float distance = transform.position.z - viewingCamera.transform.position.z;
        screenTopWorldPos = viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW * 0.5f, curScreenH, distance));
        screenBottomWorldPos = viewingCamera.ScreenToWorldPoint(new Vector3(curScreenW * 0.5f, 0.0f, distance));


        // minPos is the start position lowered by collider height minus (visible world height +
        // 20). With height 40 and 10 visible, it sits 10 units below.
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
        if (isBtnActive) {
            // Removes the per-update handler if the object is disabled mid-drag, and only when a
            // manager already exists.
            if (tk2dUIManager.Instance__NoCreate != null)
                tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            isBtnActive = false;
        }

    }

    void UpdateBtnPosition() {
        smoothTargetPos = CalculateNewPos();
        Vector3 distance = Vector3.zero;
        // x and z are taken from the current position, so only the vertical difference reaches
        // DrapHand.
        distance = new Vector3(this.transform.position.x, smoothTargetPos.y, this.transform.position.z) - this.transform.position;
        JMFUtils.levelUI.levelUIControl.mapMoveControl.DrapHand(distance);

    }

    Vector3 CalculateNewPos() {
        Vector2 touchpos = uiItem.Touch.position;
        // preMouseY keeps the previous distinct y, giving the last step of the drag rather than
        // zero when the finger paused.
        if (curMouseY != touchpos.y) {
            preMouseY = curMouseY;
        }
        curMouseY = touchpos.y;

        worldPos = viewingCamera.ScreenToWorldPoint(new Vector3(touchpos.x, touchpos.y, this.transform.position.z - viewingCamera.transform.position.z));
        worldPos.z = this.gameObject.transform.position.z;

        worldPos += offset;
        return worldPos;
    }



    public void ButtonDown() {
        if (!isBtnActive) {
            // Guarded by isBtnActive so repeated presses do not stack the handler.
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        }
        JMFUtils.levelUI.levelUIControl.mapMoveControl.ButtonDown();

        isBtnActive = true;

        offset = Vector3.zero;
        // Seeding all three y trackers with the press y makes an untouched release hit the early
        // return below.
        startPosY = curMouseY = preMouseY = (Input.mousePosition).y;

        Vector3 pos = CalculateNewPos();
        // With offset zeroed, CalculateNewPos gives the raw finger point. The difference keeps the
        // object fixed relative to where it was grabbed.
        offset = transform.position - pos;
    }


    public void ButtonRelease() {
        if (isBtnActive) {
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        }

        isBtnActive = false;
        float dis = 0;
        // No new y was seen since the press, so the release does nothing at all.
        if (curMouseY == startPosY) {
            return;
        }
        curMouseY = Input.mousePosition.y;
        // dis is only the step from the previous distinct y to the release y. For example,
        // preMouseY 200 and a release at 210 give 10, which exceeds 1.5 and is passed to
        // MoveMapHand; a step of 1 snaps back.
        dis = curMouseY - preMouseY;
        if (Mathf.Abs(dis) > 1.5f) {

            JMFUtils.levelUI.levelUIControl.mapMoveControl.MoveMapHand(dis);

        } else {
            StartCoroutine(JMFUtils.levelUI.levelUIControl.mapMoveControl.MoveBack());

        }




    }

}
