using UnityEngine;

public class PackUIControl : MonoBehaviour
{
    void Awake() { JMFUtils.packUI = this; }
    public void SwitchPack() { }
    public void ClearPropTig() { }
    public void OnClickProp(string id, string desc, Vector3 pos, bool isRight) { }
}
