using UnityEngine;

public class FindImgTip : MonoBehaviour
{
    public void Init(Vector3 pos) { JMFUtils.findImg = this; }
    public void payFindImgTipSucceed() { }
    public void payFindImgTipFail() { }
}
