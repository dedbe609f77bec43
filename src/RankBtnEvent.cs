using UnityEngine;

public class RankBtnEvent : MonoBehaviour
{
    public void InitUI() { }
}
