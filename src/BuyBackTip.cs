using UnityEngine;

public class BuyBackTip : MonoBehaviour
{
    public void Init(bool success) { }
}
