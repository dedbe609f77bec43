/*
 * Builds and plays the level-goal banner. Start reads the winning conditions and game manager from
 * JMFUtils and takes the first goal flag that is set, in a fixed order: score, get-types,
 * treasure, junk, find-image, digger, clear-all. It toggles the banner's text parts to match and
 * instantiates goal icons under collectImg, which SetCollectImg lays out in a row. The banner is
 * left at zero scale until targetShowTween pops it in, holds it, shrinks it away and destroys it.
 * gm.onReset stays true for that whole run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartLevelTips : MonoBehaviour
{

    /// <summary>
    /// Prefabs for the single icon of find-image and digger goals; when one is null, that goal
    /// shows no icon.
    /// </summary>
    public GameObject findImg;
    public GameObject diggerImg;

    private WinningConditions wc;
    private GameManager gm;

    /// <summary>
    /// Length in seconds of the pop-in tween; the hold that follows also counts it.
    /// </summary>
    private float DelayTime = 0.65f;

    /// <summary>
    /// Space between icons. OneImgWidth is only a default, replaced by the first icon's measured
    /// width.
    /// </summary>
    private float gap = 3f;
    private float OneImgWidth = 4.5f;

    // Use this for initialization
    void Start()
    {
        wc = JMFUtils.wc;
        gm = JMFUtils.gm;


        Transform wordTipTop = transform.FindChild("wordTipTop1");
        Transform wordTipTop2 = transform.FindChild("wordTipTop0");
        Transform findImgTip = transform.FindChild("wordTip/wordTipimg2");
        Transform wordTipbottom_bg = transform.FindChild("wordTip/wordTipimg0");
        Transform wordTipbottom = transform.FindChild("wordTip/wordTipimg1");
        Transform collectImgTr = transform.FindChild("collectImg");
        Transform scoreTextTr = transform.FindChild("ScoreText");

        List<Transform> clLst = new List<Transform>();

        // Score goals use no icons, so only the target score is written; the two alternate header
        // parts keep their prefab state.
        if (wc.isScoreGame)
        {
            wordTipTop.gameObject.SetActive(false);
            findImgTip.gameObject.SetActive(false);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(false);
            scoreTextTr.GetComponent<tk2dTextMesh>().text = wc.scoreToReach.ToString();
        }
        else if (wc.isGetTypesGame)
        {
            wordTipTop.gameObject.SetActive(true);
            findImgTip.gameObject.SetActive(false);
            wordTipbottom.gameObject.SetActive(true);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(false);
            wordTipTop2.gameObject.SetActive(false);
            scoreTextTr.gameObject.SetActive(false);
            // Adds one icon for each skin with a positive count, so numToGet needs at least as
            // many entries as the skin array; the treasure and junk branches follow the same rule
            // with their own arrays.
            for (int i = 0, n = gm.normalPiece.skin.Length; i < n; i++)
            {
                if (wc.numToGet[i] > 0)
                {
                    GameObject go = (GameObject)Instantiate(gm.normalPiece.skin[i]);
                    go.transform.parent = collectImgTr;
                    go.transform.localScale *= 0.9f;
                    clLst.Add(go.transform);
                }
            }
            SetCollectImg(clLst);
        }
        else if (wc.isTreasureGame)
        {
            wordTipTop.gameObject.SetActive(true);
            findImgTip.gameObject.SetActive(true);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(false);
            wordTipTop2.gameObject.SetActive(false);
            //The Message when it is treasure game
            scoreTextTr.gameObject.SetActive(false);
            for (int i = 0, n = gm.treasurePiece.skin.Length; i < n; i++)
            {
                if (wc.numOfTreasures[i] > 0)
                {
                    GameObject go = (GameObject)Instantiate(gm.treasurePiece.skin[i]);
                    go.transform.parent = collectImgTr;
                    go.transform.localScale *= 0.9f;
                    clLst.Add(go.transform);
                }
            }
            SetCollectImg(clLst);

        }
        else if (wc.isJunkGame)
        {
            wordTipTop.gameObject.SetActive(false);
            findImgTip.gameObject.SetActive(false);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(true);
            wordTipTop2.gameObject.SetActive(true);

            scoreTextTr.gameObject.SetActive(false);
            for (int i = 0, n = gm.junkPiece.skin.Length; i < n; i++)
            {
                if (wc.numOfJunkToGet[i] > 0)
                {
                    GameObject go = (GameObject)Instantiate(gm.junkPiece.skin[i]);
                    go.transform.parent = collectImgTr;
                    go.transform.localScale *= 0.9f;
                    clLst.Add(go.transform);
                }
            }

            SetCollectImg(clLst);

        }
        else if (wc.isFindImgGame)
        {
            wordTipTop.gameObject.SetActive(true);
            findImgTip.gameObject.SetActive(true);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(false);
            wordTipTop2.gameObject.SetActive(false);
            scoreTextTr.gameObject.SetActive(false);
            if (findImg != null)
            {
                GameObject go = (GameObject)Instantiate(findImg);
                go.transform.parent = collectImgTr;
                clLst.Add(go.transform);
                go.transform.localScale *= 0.9f;
                SetCollectImg(clLst);
            }
        }
        else if (wc.isDiggerGame)
        {
            wordTipTop.gameObject.SetActive(false);
            findImgTip.gameObject.SetActive(false);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(true);
            wordTipTop2.gameObject.SetActive(true);
            scoreTextTr.gameObject.SetActive(false);
            if (diggerImg != null)
            {
                GameObject go = (GameObject)Instantiate(diggerImg);
                go.transform.parent = collectImgTr;
                clLst.Add(go.transform);
                go.transform.localScale *= 0.9f;
                SetCollectImg(clLst);
            }

        }
        else if (wc.isClearAllIce || wc.isClearAllOily || wc.isClearAllShaded)
        {
            wordTipTop.gameObject.SetActive(false);
            findImgTip.gameObject.SetActive(false);
            wordTipbottom.gameObject.SetActive(false);
            collectImgTr.gameObject.SetActive(true);
            wordTipbottom_bg.gameObject.SetActive(true);
            wordTipTop2.gameObject.SetActive(true);
            scoreTextTr.gameObject.SetActive(false);

            if (wc.isClearAllIce)
            {
                GameObject go = (GameObject)Instantiate(gm.frostPanel.skin[0]);
                go.transform.parent = collectImgTr;
                go.transform.localScale *= 0.9f;
                clLst.Add(go.transform);
            }
            if (wc.isClearAllOily)
            {
                GameObject go = (GameObject)Instantiate(gm.oilPanel.skin[0]);
                go.transform.parent = collectImgTr;
                go.transform.localScale *= 0.9f;
                clLst.Add(go.transform);
            }
            if (wc.isClearAllShaded)
            {
                GameObject go = (GameObject)Instantiate(gm.shadedPanel.skin[0]);
                go.transform.parent = collectImgTr;
                go.transform.localScale *= 0.9f;
                clLst.Add(go.transform);
            }

            SetCollectImg(clLst);
        }


        // Zero scale hides the banner until targetShowTween restarts it from 0.6.
        transform.localScale = new Vector3(0f, 0f, 0f);

    }

    void SetCollectImg(List<Transform> clLst)
    {
        if (clLst.Count == 0)
        {
            return;
        }

        // Every icon is placed as if it were as wide as the first one.
        Bounds bb = JMFUtils.findObjectBounds(clLst[0].gameObject);
        OneImgWidth = bb.size.x;

        int n = clLst.Count;
        if (n == 1)
        {
            clLst[0].localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (n == 2)
        {
            // Two icons sit symmetrically about the centre, with the first on the right. With gap
            // 3 and width 4.5 they land at x = 3.75 and x = -3.75, leaving 3 units between their
            // edges.
            clLst[0].transform.localPosition = new Vector3(gap * 0.5f + OneImgWidth * 0.5f, 0f, 0f);
            clLst[1].transform.localPosition = new Vector3(-0.5f * gap - OneImgWidth * 0.5f, 0f, 0f);
        }
        else
        {
            // For three or more, the first stays centred and the next two go to ±(1.5 × width +
            // gap/2), which is ±8.25 for width 4.5; any further icons are not moved.
            clLst[0].localPosition = new Vector3(0f, 0f, 0f);
            clLst[1].transform.localPosition = new Vector3(-OneImgWidth * 1.5f - 0.5f * gap, 0f, 0f);
            clLst[2].transform.localPosition = new Vector3(OneImgWidth * 1.5f + gap * 0.5f, 0f, 0f);
        }
    }

    public IEnumerator targetShowTween()
    {
        // onReset stays true for about 3.05 s: a 0.6 s wait, then 0.65 s of pop-in plus a 1.4 s
        // hold, then a 0.4 s exit.
        JMFUtils.gm.onReset = true;
        yield return new WaitForSeconds(0.6f);
        Vector3 pos = transform.position;
        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        LeanTween.scale(gameObject, Vector3.one, DelayTime).setEase(LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(DelayTime + 1.4f);
        float dtime = 0.4f;

        LeanTween.scale(gameObject, Vector3.zero, dtime).setEase(LeanTweenType.easeInCubic);
        // The exit heads for world position (0, -50, 0), not a point relative to where the banner
        // started.
        LeanTween.move(gameObject, Vector3.zero - new Vector3(0f, 50f, 0f), dtime).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(dtime);
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so this reset still runs.
        JMFUtils.gm.onReset = false;
    }

}
