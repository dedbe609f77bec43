/*
 * Keeps a prop's id, description and side from Init; a click plays a sound, clears the tip and
 * forwards them to packUI.
 */
using UnityEngine;

public class OnClickPropEvent : MonoBehaviour {

	string id;
	string desc;
	Vector3 pos;
	bool isRight;
	
	public void Init(string id,string desc,Vector3 pos,bool isRight)
	{
		this.id = id;
		this.desc = desc;
		this.pos = pos;
		this.isRight = isRight;
	}
	
	public void OnClickProp()
	{
		JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		JMFUtils.packUI.ClearPropTig();
		
		// The position given to Init is replaced by the current position at click time.
		pos = transform.position;
		JMFUtils.packUI.OnClickProp(id,desc,pos,isRight);
	}
}
