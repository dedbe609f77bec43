/*
 * Pages through a horizontal row of background maps. Start indexes the Bg children by number,
 * hides them, reads the saved page from UserMgr.MapNum and shows that page with its neighbours.
 * The arrow buttons move the container one page step. A drag runs ButtonDown, then DrapHand per
 * move, then MoveMapHand on release, which either commits a step or springs back. Before each step
 * the page two away is shown and the one behind is hidden. mapMoving and freemoving gate input
 * until MoveTween ends, restores the buttons and saves the page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class MapMoveControl : MonoBehaviour {

    private Vector3 leftPos;
    private Vector3 rightPos;
    private Vector3 middlePos;

    private GameObject leftBtn ;
    private GameObject RightBtn ;

    private int curMapNum;
    private bool mapMoving = false;
    private bool freemoving = false;
    private Transform thisTransform;
    private float moveDistance;

    private Vector3 toPosR;
    private Vector3 toPosL;
    private Vector3 toPosM;
    private Vector3 handDownPos;



    /// <summary>
    /// Pages are keyed by the number after "Bg"; lookups assume keys run from 1 to maxMapNum
    /// without gaps.
    /// </summary>
    private Dictionary<int, GameObject> bgDc =new Dictionary<int, GameObject>();
    
    /// <summary>
    /// Start replaces this with the number of pages found.
    /// </summary>
    private int maxMapNum =15;
    private float DelayMoveTime = 0.05f;
    public float smoothTime = 0.3f;
    private Vector3 smoothVelocity =Vector3.zero;

	// Use this for initialization
	void Start () {
        GameObject levelsTr = GameObject.Find("Levels");
        leftPos = levelsTr.transform.FindChild("MapMoveLeftPos").position;
        rightPos = levelsTr.transform.FindChild("MapMoveRightPos").position;
        middlePos = levelsTr.transform.FindChild("MapMoveMiddlePos").position;
        RightBtn = levelsTr.transform.FindChild("rightMoveBtn").gameObject;
        leftBtn = levelsTr.transform.FindChild("LeftMoveBtn").gameObject;
        thisTransform = transform;
        Transform[] allMapTs = thisTransform.GetComponentsInChildren<Transform>();
        foreach (Transform tr in allMapTs) {
            int length = tr.name.Length;
            // Names of 3 or 4 characters starting with "Bg" are pages, so "Bg7" and "Bg12" give
            // keys 7 and 12. The suffix must be digits, and a repeated number makes Add throw.
            if (length>=3&&length<=4) {
                if (tr.name.Substring(0, 2) == "Bg") {
                    int key = int.Parse(tr.name.Substring(2, tr.name.Length - 2));
                    bgDc.Add(key, tr.gameObject);
                    tr.gameObject.SetActive(false);
                }
            }
        }
        maxMapNum = bgDc.Count;
        curMapNum =JMFUtils.UserMgr.MapNum;
        // One page step in world units; e.g. a middle x of 0 and a left x of -10 give 10.
        moveDistance = middlePos.x - leftPos.x;
        SetMapPos();
	}
    /// <summary>
    /// 设置地图位置
    /// </summary>
    void SetMapPos() {
        SetBtn();
        GameObject rightMap;
        GameObject leftMap;
        GameObject middleMap;
        // The last page shows itself and its left neighbour, the first page itself and its right
        // one, and any other page all three.
        if (curMapNum >= maxMapNum) {             // 第15张
            middleMap = bgDc[curMapNum];
            leftMap = bgDc[curMapNum - 1];
            middleMap.SetActive(true);
            leftMap.SetActive(true);
            middleMap.transform.position = middlePos;
            leftMap.transform.position = leftPos;
        }
        else if (curMapNum == 1) {               //第一张
            rightMap = bgDc[curMapNum + 1];
            middleMap = bgDc[curMapNum];
            rightMap.SetActive(true);
            middleMap.SetActive(true);
            middleMap.transform.position = middlePos;
            rightMap.transform.position = rightPos;
        }
        else {                                    //中间图片
            leftMap = bgDc[curMapNum - 1];
            middleMap = bgDc[curMapNum];
            rightMap = bgDc[curMapNum + 1];         
            leftMap.SetActive(true);
            middleMap.SetActive(true);
            rightMap.SetActive(true);
            middleMap.transform.position = middlePos;
            leftMap.transform.position = leftPos;
            rightMap.transform.position = rightPos;
        }
    }

    public void RightMoveBtn() {
        if (mapMoving) {
            return;
        }
        // Setting freemoving before SetBtn hides both buttons and blocks drags until MoveTween
        // ends.
        freemoving = true;
        // Runs before curMapNum changes; e.g. on page 3 it parks Bg5 one step right of RightPos
        // and hides Bg2. The container then slides left by moveDistance, so Bg4 lands in the
        // middle and Bg5 at RightPos.
        SetMapPreMovePos(false);          //预先设定准备移动图片的位置
        SetBtn();
        Vector3 toPos = thisTransform.position- new Vector3(moveDistance, 0, 0);
        curMapNum++;
        StartCoroutine(MoveTween(toPos));
    }
    /// <summary>
    /// 点击移动左边
    /// </summary>
    public void LeftMoveBtn() {
        if (mapMoving) {
            return;
        }
        freemoving = true;
        SetMapPreMovePos(true);          //预先设定准备移动图片的位置
        SetBtn();
        // Moving the container right brings the left neighbour into the middle.
        Vector3 toPos = thisTransform.position + new Vector3(moveDistance, 0, 0);
        curMapNum--;
        StartCoroutine(MoveTween(toPos));
    }
    /// <summary>
    /// 按住拖动图片
    /// </summary>
    /// <param name="pos"></param>
    public void DrapHand(Vector3 pos) {
        // Drags are ignored while a button step or a snap back runs.
        if (freemoving) {
            return;
        }
        thisTransform.position =thisTransform.position+ pos;
    }
    /// <summary>
    /// Button按下
    /// </summary>
    public void ButtonDown() {
        if (mapMoving||freemoving) {
            return;
        }
        if (!mapMoving) {
            // The left, right and current targets are fixed at touch time, so the release tweens
            // end whole steps from where the drag began.
            toPosL = thisTransform.position - new Vector3(moveDistance, 0, 0);
            toPosR = thisTransform.position + new Vector3(moveDistance, 0, 0);
            toPosM = thisTransform.position;
        }
        mapMoving = true;
        SetBtn();
        // SetMapPreHandMovePos uses handDownPos to offset newly shown pages by how far the drag
        // has already moved the container.
        handDownPos = thisTransform.position;
    }
    /// <summary>
    /// 拖动少于一定距离后返回原位。
    /// </summary>
    /// <returns></returns>
    public IEnumerator MoveBack() {
        freemoving = true;
        // freemoving keeps out drags and button steps while the 0.2 second snap runs.
        LeanTween.move(thisTransform.gameObject, toPosM, 0.2f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        freemoving = false;
        mapMoving = false;
        SetBtn();
    }

    /// <summary>
    /// 手动移动地图
    /// </summary>
    /// <param name="dir"></param>
    public void MoveMapHand(float dir) {
        // A positive dir steps to the previous page. If the arrow button for that direction is
        // hidden, as on the first or last page, the map springs back instead.
        if (dir > 0) {
            mapMoving = false;
            if (!leftBtn.activeSelf) {
                StartCoroutine(MoveBack());
                return;
            }
            SetBtn();
            SetMapPreHandMovePos(true);          //预先设定准备移动图片的位置
            curMapNum--;
            StartCoroutine(MoveTween(toPosR));
        }
        else {
            mapMoving = false;
                if (!RightBtn.activeSelf) {
                StartCoroutine(MoveBack());
                return;
            }
            SetBtn();
            SetMapPreHandMovePos(false);          //预先设定准备移动图片的位置
            curMapNum++;
            StartCoroutine(MoveTween(toPosL));
        }
    }
    /// <summary>
    /// 手动
    /// </summary>
    /// <param name="R"></param>
    private void SetMapPreHandMovePos(bool R) {
        GameObject leftPreMap = null;
        GameObject leftMap = null;
        GameObject rightMap = null;
        GameObject rightPrMap = null;
        GameObject middleMap = null;
        middleMap = bgDc[curMapNum];
        if (R) {
            if (curMapNum - 2 >= 1) {
                leftPreMap = bgDc[curMapNum - 2];
                leftPreMap.SetActive(true);
                // Example: with moveDistance 10 and a drag of +3, Bg(cur-2) is placed at LeftPos -
                // 10 + 3; the container then travels the remaining 7 to toPosR, leaving that page
                // exactly at LeftPos.
                leftPreMap.transform.position = leftPos - new Vector3(moveDistance, 0, 0)+thisTransform.position-handDownPos;
            }
            if (curMapNum < maxMapNum) {
                rightMap = bgDc[curMapNum + 1];
                rightMap.SetActive(false);
            }
        }
        else {
            if (curMapNum + 2 <= maxMapNum) {
                rightPrMap = bgDc[curMapNum + 2];
                rightPrMap.SetActive(true);
                rightPrMap.transform.position = rightPos + new Vector3(moveDistance, 0, 0) + thisTransform.position - handDownPos;
            }
            if (curMapNum != 1) {
                leftMap = bgDc[curMapNum - 1];
                leftMap.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 为快捷移动设置图片位置
    /// </summary>
    /// <param name="R"></param>
    private void SetMapPreMovePos(bool R) {
        GameObject leftPreMap=null;
        GameObject leftMap=null;
        GameObject rightMap=null;
        GameObject rightPrMap=null;
        GameObject middleMap=null;
        middleMap = bgDc[curMapNum];
        if (R) {
            if (curMapNum- 2>=1) {
                leftPreMap = bgDc[curMapNum - 2];
                leftPreMap.SetActive(true);
                leftPreMap.transform.position = leftPos - new Vector3(moveDistance, 0, 0);
            }
            if (curMapNum <maxMapNum) {
                rightMap = bgDc[curMapNum + 1];
                rightMap.SetActive(false);
            }            
        }
        else {
            if (curMapNum + 2<=maxMapNum) {
                rightPrMap = bgDc[curMapNum+2];
                rightPrMap.SetActive(true);
                rightPrMap.transform.position = rightPos + new Vector3(moveDistance, 0, 0);
            }
            if (curMapNum !=1) {
                leftMap = bgDc[curMapNum-1];
                leftMap.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 设置按钮是否可见
    /// </summary>
    private void SetBtn() {
        // During tweens both buttons are hidden; on the first or last page this also clears
        // mapMoving.
        if (freemoving) {
            leftBtn.SetActive(false);
            RightBtn.SetActive(false);
            return;
        }
        if (curMapNum >= maxMapNum) { //最后一张图片
            mapMoving = false;
            leftBtn.SetActive(true);
            RightBtn.SetActive(false);
        }
        else if(curMapNum==1){
            mapMoving = false;
            RightBtn.SetActive(true);
            leftBtn.SetActive(false);
        }
        else {
            RightBtn.SetActive(true);
            leftBtn.SetActive(true);
        }
    }

    IEnumerator MoveTween(Vector3 toPos) {
        LeanTween.move(thisTransform.gameObject, toPos, DelayMoveTime).setEase(LeanTweenType.easeOutCirc);
        yield return new WaitForSeconds(DelayMoveTime);
        freemoving = false;
        mapMoving = false;
        SetBtn();
        // The new page number is stored so that Start can restore it.
        JMFUtils.UserMgr.MapNum = curMapNum;
    }
}
