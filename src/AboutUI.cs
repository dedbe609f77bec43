using UnityEngine;

public class AboutUI : MonoBehaviour
{
    void Awake() { JMFUtils.aboutUI = this; }
    public void OpenPanel() { }
    public void updateabout(string msg) { }
}
