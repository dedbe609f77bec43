/*
 * Builds a horizontal strip of friend entries from a RelatInfo list and lets it be dragged and
 * snapped within bounds. setUserBoardList destroys earlier entries, clones friendHead per friend,
 * fills icon, name, score and rank, spaces the clones evenly, then sets minPosX and maxPosX.
 * DrapHand, ButtonDown and MoveBack match the calls DragMap makes on its map control. sendVagor
 * sends request 8607 for a friend; on success SGcallback finds that friend's entry and swaps
 * liveImg for gou. friendHeadLit and FriendList are filled side by side in the same loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeadLstMoveControl : MonoBehaviour {

    private Transform thisTransform;
    private int friendNum = 7;
    private float headWitdh = 1f;
    private float w1 = 4.24f;
    private float Gap = 1.3f;

    public Transform friendHead; 

    public Vector3 orginPos;

    private bool Calheadwitdh = false;


    private float minPosX;
    private float maxPosX;
    private List<Transform> friendHeadLit = new List<Transform>() ;

    private List<RelatInfo> FriendList;


    void Start()
    {
        thisTransform = this.transform;
        orginPos = thisTransform.position;
        // Without a prefab nothing is built; FriendList is only created after this check.
        if (friendHead == null)
        {
            return;
        }
        FriendList = new List<RelatInfo>();
        setUserBoardList(JMFUtils.levelUI.levelUIControl.lvlFriendList, 1);

    }
    public  void setUserBoardList(List<RelatInfo>  infoList ,int listflag)
    {
        // clear destroys entries from any earlier call, so each call replaces the strip rather
        // than appending to it.
        clear();
		// The strip always restarts at local x -11.7, which becomes maxPosX below.
		thisTransform.localPosition = new Vector3(-11.7f,0f,0f);
		friendNum = infoList.Count;
        for (int i = 0; i < friendNum; i++)
        {
            Transform headpre = (Transform)Instantiate(friendHead);
            headpre.transform.parent = this.transform;
            RelatInfo rinfo = infoList[i];
            Transform headIcon = headpre.FindChild("icon");
            Transform headlive = headpre.FindChild("liveImg");
            // Width is measured once, from the first clone, as the span from the icon's outer edge
            // to liveImg's outer edge. For example, icon 2 and live 1 with centres 3 apart give 3
            // + (3 - 1.5) = 4.5.
            if (Calheadwitdh == false)
            {
                Bounds ib = JMFUtils.findObjectBounds(headIcon.gameObject);
                Bounds hb = JMFUtils.findObjectBounds(headlive.gameObject);
                float w2 = 0f;
                w1 = ib.size.x;
                w2 = hb.size.x;
                headWitdh = w1 + w2 + (Mathf.Abs(headIcon.position.x - headlive.position.x) - (w1 + w2) * 0.5f);
                Calheadwitdh = true;
            }


            // headImg "0" to "3" each select one sprite; any other value, null included, falls
            // through to the last one.
            if (rinfo.headImg == "0")
            {
                headIcon.GetComponent<tk2dSprite>().SetSprite("head019");
            }
            else if (rinfo.headImg == "1")
            {
                headIcon.GetComponent<tk2dSprite>().SetSprite("head020");
            }
            else if (rinfo.headImg == "2")
            {
                headIcon.GetComponent<tk2dSprite>().SetSprite("head021");
            }
            else if (rinfo.headImg == "3")
            {
                headIcon.GetComponent<tk2dSprite>().SetSprite("head022");
            }
            else
            {
                headIcon.GetComponent<tk2dSprite>().SetSprite("head023");
            }

            Transform nameTxt = headpre.FindChild("nametxt");

            // An empty nickname or the "<unknown>" marker gets a placeholder label.
            if (rinfo.nickname == string.Empty || rinfo.nickname == "<unknown>")
            {
                nameTxt.GetComponent<tk2dTextMesh>().text = "game user";

            }
            else
            {
                nameTxt.GetComponent<tk2dTextMesh>().text = rinfo.nickname;

            }



            Transform scoreTxt = headpre.FindChild("scoretxt");
            scoreTxt.GetComponent<tk2dTextMesh>().text = rinfo.scoreNum.ToString();

            Transform rankTxt = headpre.FindChild("rankNum");
            rankTxt.GetComponent<tk2dTextMesh>().text = rinfo.starNum.ToString();
            // The rank label ends up showing the 1-based list position, so the third entry shows
            // 3.
            rankTxt.GetComponent<tk2dTextMesh>().text = (i + 1).ToString();

            // The userID stored on liveImg's HeadEvent is how updateMessageSts finds this entry
            // later.
            headpre.FindChild("liveImg").GetComponent<HeadEvent>().userID = rinfo.userId;


            // For listflag 1, liveImg is hidden for the current user (labelled "Me") and shown for
            // others. Any other flag hides it for everyone, and gou starts hidden in every case.
            if (listflag == 1)
            {
                if (rinfo.userId == JMFUtils.loginMgr.curUserID)
                {
                    nameTxt.GetComponent<tk2dTextMesh>().text = "Me";
                    headpre.FindChild("liveImg").gameObject.SetActive(false);
                    headpre.FindChild("gou").gameObject.SetActive(false);
                }
                else
                {
                    headpre.FindChild("liveImg").gameObject.SetActive(true);
                    headpre.FindChild("gou").gameObject.SetActive(false);
                }
            }
            else
            {
                headpre.FindChild("liveImg").gameObject.SetActive(false);
                headpre.FindChild("gou").gameObject.SetActive(false);
                
            }


            // Entries step right by headWitdh + Gap; with 4.5 and 1.3 they sit at 0, 5.8 and 11.6.
            headpre.transform.localPosition = new Vector3((i * (headWitdh + Gap)), 0, 0);
            FriendList.Add(rinfo);
            friendHeadLit.Add(headpre.transform);

        }
            maxPosX = this.transform.localPosition.x;

        // Up to four entries fit without scrolling. Each extra entry moves the left bound by one
        // slot plus 3: six friends with 5.8 slots give -11.7 - 11.6 - 3 = -26.3. With fewer than
        // four, min equals max.
        if (friendNum >= 4)
        {
            minPosX =  this.transform.localPosition.x - ((friendNum - 4) * (headWitdh + Gap ) ) - 3;
        }
        else
        {
            minPosX = this.transform.localPosition.x;
        }
        
    }

    public void sendVagor(string userID)
    {
        //8607
        ActionParam actionParam_t = new ActionParam();
        actionParam_t["FriendId"] = userID;
        Net.Instance.Send(8607, new System.Action<ActionResult>(SGcallback), actionParam_t, true);
    }

    void SGcallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            // A result of 0 means success. The friend id is read back from the response, and a
            // null result is ignored.
            int sendRet = actionResult.Get<int>("sendEnergyResult");
            if (sendRet == 0)
            {
                Debug.Log("send successfully");
                string FriendId = actionResult.Get<string>("FriendId");
                updateMessageSts(FriendId);

            }
            else
            {
                Debug.Log("send failed");

            }

        }
    }

    void updateMessageSts(string FriendId)
    {
        // The entry is matched by userId against the HeadEvent value set during building; only the
        // first match is updated.
        RelatInfo rinfo = JMFUtils.friendControlUI.getFriendInfoFromID(FriendId, FriendList);

        foreach (Transform headTrans in friendHeadLit)
        {

            if (headTrans.FindChild("liveImg").GetComponent<HeadEvent>().userID == rinfo.userId)
            {
                headTrans.FindChild("liveImg").gameObject.SetActive(false);
                headTrans.FindChild("gou").gameObject.SetActive(true);
                break;
            }
        }

    }

    private void clear()
    {
        foreach (Transform headTrans in friendHeadLit)
        {
            Destroy(headTrans.gameObject);
        }
        friendHeadLit.Clear();
        FriendList.Clear();
    }
    public void DrapHand(Vector3 pos)
    {
        // Drags stop being applied once local x is more than 2 past either bound, and only
        // MoveBack brings it back in range.
        if (thisTransform.localPosition.x < minPosX-2 || thisTransform.localPosition.x > maxPosX+2)
        {
            return;
        }
        // Movement is world-space x while the bounds above are checked in local x.
        thisTransform.position += new Vector3(pos.x,0f,0f);

    }

    public void ButtonDown()
    {

    }


    public IEnumerator MoveBack()
    {
        // The tween targets whichever bound was passed, with an overshooting ease; inside the
        // bounds no tween starts.
        if (thisTransform.localPosition.x < minPosX)
        {
            LeanTween.moveLocalX(gameObject, minPosX, 0.3f).setEase(LeanTweenType.easeOutBack);

        }
        else if (thisTransform.localPosition.x > maxPosX)
        {
            LeanTween.moveLocalX(gameObject, maxPosX, 0.3f).setEase(LeanTweenType.easeOutBack);
        }


        // The wait matches the 0.3 second tween, so a caller yielding on this coroutine resumes
        // after the snap ends.
        yield return new WaitForSeconds(0.3f);


    }
}
