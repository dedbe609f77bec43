using UnityEngine;

public class ServiceUI : MonoBehaviour
{
    void Awake() { JMFUtils.serviceUI = this; }
    public void OpenPanel() { }
}
