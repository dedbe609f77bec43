/*
 * Registers each panel created with this definition and ticks a break timer for each one after
 * every player move, once the board is idle. When a panel's timer expires, its oil reach grows by
 * one step up to the board width. The game manager then spreads oil from that panel's position,
 * and the timer resets. The panel itself blocks gravity, matching, swapping, stealing, filling and
 * destruction, and it ignores hits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnginePanel : PanelDefinition
{
    public GameManager gm;
    public WinningConditions wc;

    /// <summary>
    /// Filled by onPanelCreate; both countdown loops walk this list in insertion order.
    /// </summary>
    List<BoardPanel> bpLst = new List<BoardPanel>();

    // Use this for initialization
    void Start()
    {
        gm = JMFUtils.gm;
        wc = JMFUtils.wc;
    }

    public override void onGameStart(Board board)
    {
    }

    IEnumerator CheckBreakForth()
    {
        
         while (true)
         {
            if (gm.canMove
                && GameStateManager.curGameState == GameState.OnGame)
            {

               foreach(BoardPanel bp in bpLst)
                {
                    bp.EnineBreakTime--;
                    if(bp.EnineBreakTime <= 0)
                    {
                        if (bp.oilBreakNum < gm.boardWidth)
                        {
                            bp.oilBreakNum++;
                        }
                        gm.OilySpread(bp.master.arrayRef[0], bp.master.arrayRef[1], bp.oilBreakNum);
                        bp.EnineBreakTime = gm.ownsGameMgrCs.EngineBreakMoveNum;

                    }
                }
            }
            
            yield return new WaitForSeconds(1);
         }
    }

    public override void onPlayerMove()
    {
        // Stopping all coroutines first leaves only one pending countdown when moves come in quick
        // succession, so the timers tick at most once per move.
        StopAllCoroutines();
        StartCoroutine(NextFrame());
    }

    IEnumerator NextFrame()
    {
        while (true)
        {
            // Polls every 0.2 seconds and ticks only once the state is OnGame and CheckBoardActive
            // returns false, then breaks, so each move gives one tick.
            yield return new WaitForSeconds(0.2f);
            if (GameStateManager.curGameState == GameState.OnGame)
            {
                if (!gm.CheckBoardActive())
                {
                    foreach (BoardPanel bp in bpLst)
                    {
                        bp.EnineBreakTime--;
                        if (bp.EnineBreakTime <= 0)
                        {
                            // Each expiry raises oilBreakNum by one until it equals boardWidth.
                            // For example, with a width of 8, once it reaches 8 every later expiry
                            // keeps passing 8.
                            if (bp.oilBreakNum < gm.boardWidth)
                            {
                                bp.oilBreakNum++;
                            }
                            gm.OilySpread(bp.master.arrayRef[0], bp.master.arrayRef[1], bp.oilBreakNum);
                            // Resetting to EngineBreakMoveNum means a value of 3 spreads oil on
                            // every third idle move.
                            bp.EnineBreakTime = gm.ownsGameMgrCs.EngineBreakMoveNum;

                        }
                    }
                    break;
                }
            }
        }
    }


    public override bool splashDamage(BoardPanel bp)
    {
        return false;
    }

    public override void onPanelCreate(BoardPanel bp)
    {
        if (gm == null)
            gm = JMFUtils.gm;

        // Without a game manager the panel gets no timer and is not added to bpLst, so it never
        // spreads oil.
        if (gm == null)
            return;

        if(wc == null)
            wc = JMFUtils.wc;
        bp.EnineBreakTime = gm.ownsGameMgrCs.EngineBreakMoveNum;
        bpLst.Add(bp);
    }

    public override bool gotHit(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels should fall let go if there's no floor
    public override bool allowsGravity(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels can be in combos or not
    public override bool isMatchable(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels can be switched or not
    public override bool isSwitchable(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels will be destroyed or not
    public override bool isDestructible(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels can be stolen or not
    public override bool isStealable(BoardPanel bp)
    {
        return false;
    }
    //Determines if panels can fall through holes and be replaced
    public override bool isFillable(BoardPanel bp)
    {
        return false;
    }

    public override bool isSolid(BoardPanel bp)
    {
        return true;
    }


    public override void playAudioVisuals(BoardPanel bp)
    {
        JMFUtils.audioScript.playSound(PlayFx.ROCKP);
        bp.master.gm.animScript.doAnim(animType.ROCKHIT, bp.master.arrayRef[0], bp.master.arrayRef[1], Vector3.zero);
    }
}
