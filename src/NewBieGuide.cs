using UnityEngine;

public class NewBieGuide : MonoBehaviour
{
    void Awake() { JMFUtils.newBieGuide = this; }
    public void BreakGuide() { }
}
