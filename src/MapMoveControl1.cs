/*
 * Scrolls the level map vertically between maxPos, the start position, and minPos, which is
 * derived from BgRoot/endPos, after Start restores any saved UserMgr.mapPos. DrapHand follows the
 * finger. On release, MoveMapHand starts FingersSliding, a per-frame momentum slide that
 * ButtonDown can stop. A slide that ends out of bounds is tweened back before the position is
 * saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMoveControl1:MonoBehaviour {
    private int curMapNum;

    private Vector3 maxPos;
    private Vector3 minPos;

    private Transform thisTransform;
    private float moveDistance;

    private Vector3 handDownPos;

    private Dictionary<int, GameObject> bgDc = new Dictionary<int, GameObject>();

    private int maxMapNum = 15;
    private float DelayMoveTime = 0.05f;
    private float smoothTime = 0.1f;
    private Vector3 smoothVelocity = Vector3.zero;

    private bool isbreakMove = false;
    private float accelerated = 50.0f;

    // Use this for initialization
    void Start() {
        GameObject levelsTr = GameObject.Find("Levels");
        thisTransform = transform;
        Transform[] allMapTs = thisTransform.GetComponentsInChildren<Transform>();
        foreach (Transform tr in allMapTs) {
            int length = tr.name.Length;
            if (length >= 3 && length <= 4) {
                if (tr.name.Substring(0, 2) == "Bg") {
                    int key = int.Parse(tr.name.Substring(2, tr.name.Length - 2));
                    bgDc.Add(key, tr.gameObject);
                }
            }
        }
        maxMapNum = bgDc.Count;
        curMapNum = JMFUtils.UserMgr.MapNum;
        GameObject endGo = bgDc[maxMapNum];
        Transform levelBg = endGo.transform.FindChild("levelBg");
        BoxCollider bo = levelBg.GetComponent<BoxCollider>();
        float YDis = 0.0f;
        if (bo != null) {
            YDis = bo.bounds.size.x;
        }
        Transform endPos = levelsTr.transform.FindChild("BgRoot/endPos");
        // minPos.y is 2 × start y − endPos y; e.g. a start of 0 and an endPos of 40 allow
        // scrolling down to −40.
        minPos = thisTransform.position - (new Vector3(0, endPos.position.y, 0) - new Vector3(0, thisTransform.position.y, 0));

        maxPos = thisTransform.position;
        // A mapPos of 9999 on every axis means no position was saved; otherwise the saved x and y
        // are applied and z is kept.
        if (JMFUtils.UserMgr.mapPos != new Vector3(9999f,9999f,9999f) )
        {
            thisTransform.position = new Vector3(JMFUtils.UserMgr.mapPos.x, JMFUtils.UserMgr.mapPos.y, thisTransform.position.z);
        }
    }

    public void DrapHand(Vector3 pos) {
        // Past a bound, further drag in the same direction is dropped while drag back toward the
        // range still works; SmoothDamp covers only part of pos on each call.
        if ((thisTransform.position.y<minPos.y && pos.y<0) || (thisTransform.position.y > maxPos.y && pos.y >0)) {
            return;
        }
        thisTransform.position = Vector3.SmoothDamp(thisTransform.position, thisTransform.position + pos, ref smoothVelocity, smoothTime);
    }
    /// <summary>
    /// Button按下
    /// </summary>
    public void ButtonDown() {
        // A new touch stops a running slide, so two slides never move the map at once.
        isbreakMove = true;
    }

    public IEnumerator MoveBack() {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// 手动移动地图
    /// </summary>
    /// <param name="dir"></param>
    public void MoveMapHand(float dir) {
        StartCoroutine(FingersSliding(dir));
    }

    IEnumerator MoveTween(Vector3 toPos) {
        LeanTween.move(thisTransform.gameObject, toPos, DelayMoveTime).setEase(LeanTweenType.easeOutCirc);
        yield return new WaitForSeconds(DelayMoveTime);
        JMFUtils.UserMgr.MapNum = curMapNum;
    }
    IEnumerator FingersSliding(float speed)
    {
        isbreakMove = false;
        // Release speed is scaled by 5 and capped at 50; e.g. -4 gives a downward speed of 20,
        // which loses 50 per second in range and stops after 0.4 s. Translate moves along the
        // object's own up axis.
        int dir = speed > 0 ? 1 : -1;
        float curspeed = Mathf.Abs(speed)*5;
        if (curspeed>50.0f)
        {
            curspeed=50.0f;
        }
        while (true)
        {
            thisTransform.Translate(Vector3.up * dir * curspeed * Time.deltaTime);
            if (curspeed <= 0.0f||isbreakMove)
            {
                isbreakMove = false;
                break;
            }
            // Out of range, the slide brakes twenty times harder, at 1000 per second.
            if (thisTransform.position.y > maxPos.y || thisTransform.position.y < minPos.y)
            {
                curspeed -= accelerated * 20 * Time.deltaTime;
            }
            else
            {
                curspeed -= accelerated * Time.deltaTime;
            }
            yield return 0;
        }
        // A slide that stops past a bound eases back to that bound over 0.5 s; one that stops
        // inside saves its position at once.
        Vector3 toPos = Vector3.zero;
        if (thisTransform.position.y < minPos.y)
        {
            toPos = new Vector3(transform.localPosition.x, minPos.y, transform.localPosition.z);
            StartCoroutine(AdjustOutSidePos(minPos));
        }
        else if (thisTransform.position.y > maxPos.y)
        {
            StartCoroutine(AdjustOutSidePos(maxPos));
        }
        else
        {
            JMFUtils.UserMgr.mapPos = thisTransform.position;
        }
    }

    IEnumerator AdjustOutSidePos(Vector3 toPos)
    {
        LeanTween.move(gameObject, toPos, 0.5f);
        yield return new WaitForSeconds(0.5f);
        // The bound itself, not a position partway through the tween, is saved as mapPos.
        JMFUtils.UserMgr.mapPos = toPos;
    }
}
