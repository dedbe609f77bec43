using UnityEngine;

public class CommonTip : MonoBehaviour
{
    public void Init(string str, TipType type, Vector3 pos) { }
}
