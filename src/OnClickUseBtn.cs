using UnityEngine;

public class OnClickUseBtn : MonoBehaviour
{
    public void Init(string id) { }
}
