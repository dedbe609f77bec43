using UnityEngine;

public class Add5StepsTip : MonoBehaviour
{
    public void Init(Vector3 pos) { JMFUtils.add5Steps = this; }
    public void payAdd5SteptSucceed() { }
    public void payAdd5SteptFail() { }
}
