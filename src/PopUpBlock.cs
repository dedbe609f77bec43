/*
 * Shows one dimming overlay, created from the block prefab on the first PopUp, and fades its alpha
 * in or out. PopUp sets its position, colour and speed by type; ColorTween does the fade and
 * closes it when it hits zero.
 */
using UnityEngine;
using System.Collections;

public class PopUpBlock : MonoBehaviour {

	public GameObject block;
	
	public Color PropColor;
	public Vector3 propPosition;
	
	public Color normalWindowColor;
	public Vector3 normalWindowPos; 
	
	private GameObject BlockClone;
	private SpriteRenderer sprite;
	private float curAp;
	public float speedA = 10;
	private float curSpeedA = 10;
	
	// Use this for initialization
	void Start () {
		JMFUtils.PopUpControl = this;
		curSpeedA = speedA;
	}
	
	public void PopUp(PopBlockType type,bool show,float posZ = 10)
	{
		if(BlockClone == null)
		{
			BlockClone = (GameObject)Instantiate(block);
			sprite = BlockClone.GetComponent<SpriteRenderer>();
			// The fade-in target is 80% of the prefab's alpha, read once: alpha 1 stops at 0.8.
			curAp = sprite.color.a * 0.8f;
		}
		
		// A new fade replaces the one still running, so an old fade-out cannot close the overlay shown again.
		StopAllCoroutines();
		if(show)
		{
			BlockClone.SetActive(true);
			switch(type)
			{
				case PopBlockType.normalWindow:
					BlockClone.transform.position = normalWindowPos;
					sprite.color = normalWindowColor;
					break;
				case PopBlockType.useProp:
					BlockClone.transform.position = propPosition;
					sprite.color = PropColor;
					// curSpeedA is not reset: normalWindow keeps the speed left by the last
					// useProp or guide call.
					curSpeedA = speedA * 2f;
					break;
				case PopBlockType.guide:
					BlockClone.transform.position = normalWindowPos;
					sprite.color = PropColor;
					curSpeedA = speedA * 0.25f;
					break;
			}
			Color c = sprite.color;
			c.a = 0;
			sprite.color = c;
			// Only z takes posZ; WinFailUIControl passes -10.
			BlockClone.transform.position = new Vector3(BlockClone.transform.position.x,BlockClone.transform.position.y,posZ);
			StartCoroutine(ColorTween(true));
		}
		else
		{
			StartCoroutine(ColorTween(false));
		}
	}
	
	/// <summary>
	/// Does nothing before the first PopUp creates the sprite.
	/// </summary>
	public void SetAph(float a)
	{
		if(sprite != null)
		{
			Color c = sprite.color;
			c.a = a;
			sprite.color = c;
		}
	}

	/// <summary>
	/// Alpha changes by curSpeedA per second, 1.3 times faster when hiding; at 10 a fade-in from 0
	/// to 0.8 takes about 0.08 s. Past curAp the step is dropped; below 0 the overlay closes.
	/// </summary>
	IEnumerator ColorTween(bool show)
	{
		int dir = show ? 1:-1;
		Color curColor = sprite.color;
		while(true)
		{
			curColor = sprite.color;
			if(show)
			{
				curColor.a += dir * curSpeedA * Time.deltaTime;
			}
			else
			{
				curColor.a += dir * curSpeedA * 1.3f * Time.deltaTime;
			}
			
			
			if(curColor.a < 0)
			{
				ClosePopUp();
				break;
			}
			if(curColor.a > curAp)
				break;
			
			sprite.color = curColor;
			yield return 0;
		}
	}
	
	public void ClosePopUp()
	{
		BlockClone.SetActive(false);
	}
}
