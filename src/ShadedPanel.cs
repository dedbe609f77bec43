using UnityEngine;

/// <summary>
/// A shaded cell: a piece broken on it wears one layer; with none left it turns plain.
/// </summary>
[AddComponentMenu("JMF/Panels/ShadedPanel")]
public class ShadedPanel : PanelDefinition
{
    public override bool gotHit(BoardPanel bp)
    {
        playAudioVisuals(bp);
        bp.durability--;
        return true;
    }
    public override void playAudioVisuals(BoardPanel bp)
    {
        JMFUtils.audioScript.playSound(PlayFx.SHADEDP);
        bp.master.gm.animScript.doAnim(animType.SHADEHIT, bp.master.arrayRef[0], bp.master.arrayRef[1], Vector3.zero);
    }
}
