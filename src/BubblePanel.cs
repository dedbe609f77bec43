/*
 * Defines a panel that plays an ice sound and an ICEHIT animation at its master's arrayRef
 * position on every hit and lowers its durability by one. It lets pieces fall, match, swap, be
 * stolen and refill. It reports itself as solid but not destructible.
 */
using UnityEngine;

[AddComponentMenu("JMF/Panels/FrostPanel")]
public class BubblePanel : PanelDefinition
{
    public override bool gotHit(BoardPanel bp)
    {
        playAudioVisuals(bp);
        // Durability drops by one per hit with no lower bound checked here, and gotHit always
        // returns true.
        bp.durability--;
        return true;
    }
    public override bool allowsGravity(BoardPanel bp)
    {
        return true;
    }
    public override bool isMatchable(BoardPanel bp)
    {
        return true;
    }
    public override bool isSwitchable(BoardPanel bp)
    {
        return true;
    }
    public override bool isDestructible(BoardPanel bp)
    {
        return false;
    }
    public override bool isStealable(BoardPanel bp)
    {
        return true;
    }
    public override bool isFillable(BoardPanel bp)
    {
        return true;
    }
    public override bool isSolid(BoardPanel bp)
    {
        return true;
    }
    public override void playAudioVisuals(BoardPanel bp)
    {
        JMFUtils.audioScript.playSound(PlayFx.ICEP);
        bp.master.gm.animScript.doAnim(animType.ICEHIT, bp.master.arrayRef[0], bp.master.arrayRef[1], Vector3.zero);
    }
}
