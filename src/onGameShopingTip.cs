using UnityEngine;

public class onGameShopingTip : MonoBehaviour
{
    public void onGameBuyInitData(int id) { }
}
