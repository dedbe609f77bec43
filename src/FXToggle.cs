using UnityEngine;

public class FXToggle : MonoBehaviour
{
    public void slaveClick(soundButtonType type) { }
}
