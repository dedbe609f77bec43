using UnityEngine;

/// <summary>
/// Public parameterless method so a UI Button's OnClick can invoke Click.
/// </summary>
public class OpenPack : MonoBehaviour {

	/// <summary>
	/// 開封ボタンがクリックされた際に呼ばれる
	/// </summary>
	public void Click () {
		// サウンドを再生
		JMFUtils.audioScript.playSound (PlayFx.BUTTONCLICK);
		
		// パック開封用UIに切り替え
		JMFUtils.packUI.SwitchPack ();
	}

}
