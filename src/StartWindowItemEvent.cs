using UnityEngine;

public class StartWindowItemEvent : MonoBehaviour
{
    public int ItemID;
    public int num;
    public int price;
    public bool haveBuy;
    public void returnProp() { }
}
