/*
 * Moves a board piece down to a target position, either straight or diagonally. Its speed either
 * grows each frame up to a cap or stays constant. Afterwards the piece can bounce, or shrink and
 * then return to the pool or be destroyed. init copies tuning values from JMFUtils.gm, and
 * UpdateTopos sets the target and direction and restarts the fall coroutine. BounceMove builds its
 * bounce from CurSpeed, so it uses the speed left by the last fall. Pressing P puts the piece back
 * where it started and drops it onto target.
 */
using UnityEngine;
using System.Collections;

public class pieceDropTest : MonoBehaviour
{
    public float constantSpeed = 20f;
    public float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    private Vector3 toPos;
    /// <summary>
    /// UpdateTopos replaces this with a normalized vector for each new fall.
    /// </summary>
    private Vector3 curDir = Vector3.down;//默认直线掉落
    public Transform target;

    public float curSpeed;
    public bool acceleratedVelocity = true;//可运动时的初速度是否加速
    private float curMaxSpeed;
    public float maxSpeed = 28;
    /// <summary>
    /// Added once per frame, not scaled by deltaTime, so how fast the speed grows depends on frame
    /// count.
    /// </summary>
    private float accelerat;

    private float boundAccelerat;
    public Vector3 resV = Vector3.zero;

    Transform curTransform;
    Vector3 oriPosition;

    int nextX;
    int nextY;

    // Use this for initialization
    void Start()
    {
        oriPosition = transform.position;
        curTransform = transform;
    }

    public void init()
    {
        maxSpeed = JMFUtils.gm.maxSpeed;
        boundAccelerat = JMFUtils.gm.boundAccelerated;
        accelerat = JMFUtils.gm.accelerated;
        acceleratedVelocity = JMFUtils.gm.acceleratedVelocity;

        // When accelerating, the fall starts from rest; otherwise the speed set here is replaced
        // by constantSpeed on the first step of startMove.
        if (JMFUtils.gm.acceleratedVelocity)
        {
            CurSpeed = 0f;
        }
        else
        {
            CurSpeed = constantSpeed * Time.deltaTime;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Resets to the position captured in Start and uses a fixed acceleration of 1.2 and a
            // cap of 28 in place of the gm values.
            curTransform.position = oriPosition;
            curSpeed = 0f;
            accelerat = 1.2f;
            maxSpeed = 28f;
            UpdateTopos(target.position, 0, 0, 0);
        }
    }

    /// <summary>
    /// 1：pos代表目标位置 dirNum:0 = 笔直落 dirNum:1 = 往左下斜落 dirNum:2 = 往右下斜落
    /// 2：nextX代表下一个棋子在棋盘中 X列位置，nextY代表下一个棋子所在 Y行位置。
    /// </summary>
    public void UpdateTopos(Vector3 pos, int dirnum, int nextX, int nextY)
    {
        if (curTransform == null)
            curTransform = this.transform;

        toPos = pos;

        this.nextX = nextX;
        this.nextY = nextY;

        // Any dirnum other than 0 or 1 falls down and to the right.
        if (dirnum == 0)
        {
            curDir = Vector3.down;
        }
        else if (dirnum == 1)
        {
            curDir = new Vector3(-1, -1, 0);
        }
        else
        {
            curDir = new Vector3(1, -1, 0);
        }

        // Normalizing keeps diagonal falls as fast as straight ones: (-1,-1,0) becomes about
        // (-0.707,-0.707,0).
        curDir = curDir.normalized;

        // Stops every coroutine on this component, including a running bounce or destroy, so only
        // the new fall moves the transform.
        StopAllCoroutines();
        StartCoroutine(startMove());
    }

    IEnumerator startMove()
    {
        while (true)
        {
            if (acceleratedVelocity)
            {
                curSpeed += accelerat;
            }
            else
            {
                curSpeed = constantSpeed;
            }

            Debug.Log("CurSpeed:" + curSpeed + "   Time.Deltatime:" + Time.deltaTime);

            //移动的最大速度
            curMaxSpeed = maxSpeed;
            // Example: with accelerat 1.2 and maxSpeed 28, the speed is 24 after 20 frames and is
            // held at 28 from the 24th frame on.
            if (curSpeed >= curMaxSpeed)
            {
                curSpeed = curMaxSpeed;
            }

            curTransform.Translate(curDir * curSpeed * Time.deltaTime);
            // Only y is compared, so a diagonal fall ends once it reaches the target's height and
            // then snaps to toPos.
            if (curTransform.position.y - toPos.y <= 0)
            {
                curTransform.position = toPos;
                break;
            }
            yield return 0;
        }
    }

    public void BounceMove()
    {
        StartCoroutine(BounceTween());
    }

    /// <summary>
    /// 矩阵棋子，掉落Bounce
    /// </summary>
    /// <returns></returns>
    IEnumerator BounceTween()
    {
        float bounceSpeed = CurSpeed * JMFUtils.gm.zFnum;
        float curBoundSpeed = CurSpeed * JMFUtils.gm.zFnum;


        // gapnum is what each bounce loses. For example, a bounce speed of 10 with bounceNum 5
        // gives gapnum 2, so the launches are 10, 8, 6, 4 and 2, and the loop ends when the next
        // would be 0.
        float gapnum = bounceSpeed / JMFUtils.gm.bounceNum;

        while (true)
        {
            curBoundSpeed -= boundAccelerat * Time.deltaTime;
            curTransform.Translate(Vector3.up * curBoundSpeed);
            // Each time the piece drops below toPos, it snaps back and launches again at the
            // reduced speed.
            if (curTransform.position.y - toPos.y < 0)
            {
                bounceSpeed -= gapnum;
                curBoundSpeed = bounceSpeed;

                curTransform.position = toPos;
                if (curBoundSpeed < 1)
                {
                    break;
                }
            }
            yield return 0;
        }
    }

    public void DestroyPiece()
    {
        StartCoroutine(Destroy());
    }

    IEnumerator Destroy()
    {
        // The tween leaves the piece at scale 0.2, so a pooled piece gets its scale set back to
        // one before reuse.
        if (JMFUtils.isPooling)
        {
            LeanTween.scale(gameObject, new Vector2(0.2f, 0.2f), 0.3f);
            yield return new WaitForSeconds(0.3f);
            curTransform.localScale = Vector3.one;
            JMFUtils.poolCs.AddNormalPool(gameObject);
        }
        else
        {
            LeanTween.scale(gameObject, new Vector2(0.2f, 0.2f), 0.3f);
            yield return new WaitForSeconds(0.3f);
            Destroy(gameObject);
        }
    }

    public float CurSpeed
    {
        get
        {
            return curSpeed;
        }
        set
        {
            curSpeed = value;
        }
    }
}
