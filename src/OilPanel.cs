using UnityEngine;

/// <summary>
/// Oil spread by an engine: cleaned by a piece broken on it or beside it.
/// </summary>
[AddComponentMenu("JMF/Panels/OilPanel")]
public class OilPanel : ShadedPanel
{
    public override bool splashDamage(BoardPanel bp)
    {
        return gotHit(bp);
    }
    public override void playAudioVisuals(BoardPanel bp)
    {
        JMFUtils.audioScript.playSound(PlayFx.OilBreak);
        bp.master.gm.animScript.doAnim(animType.oilBreak, bp.master.arrayRef[0], bp.master.arrayRef[1], Vector3.zero);
    }
}
