/*
 * Button handlers that play the click sound, then open the shop with SwitchShop(0) or close it.
 */
using UnityEngine;

public class OpenShop : MonoBehaviour {

    public void Click()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		JMFUtils.shopUI.SwitchShop(0);
	}

    public void Close()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.shopUI.CloseShop();
    }
}
