/*
 * Shows a floating score number built from child sprites, one per digit. GamePool takes a pooled
 * object, places it and calls InitNum then NumTween. The tween pops the number in, drifts it up,
 * fades and shrinks it, and finally Destroy restores its colour and returns it to GamePool's pool
 * for its digit count.
 */
using UnityEngine;
using System.Collections;

public class GameNumer : MonoBehaviour {
	
	private int numLen = 0;
	private tk2dSprite[] spriteArr;
	private Vector3 oriScale;
	private Transform curTransform;
	private Color OriColor;
	private float alphaTime = 0.4f;
	
	private void Awake()
	{
		curTransform = transform;
		// The order returned here decides which sprite shows which digit: character key goes to
		// spriteArr[key].
		spriteArr = curTransform.GetComponentsInChildren<tk2dSprite>();
		oriScale = curTransform.localScale;
	}
	
	public void InitNum(string numStr,string colorStr)
	{
		numLen = numStr.Length;
		// Only the smaller of sprite count and digit count is set, so surplus sprites keep their
		// old frames.
		int i = spriteArr.Length <= numLen ? spriteArr.Length : numLen;
		char[] numArr = numStr.ToCharArray();
		for(int key = 0;key < i;key++)
		{	
			// The sprite name is the colour prefix plus the digit character, e.g. "word_blue_00" +
			// '7' gives "word_blue_007".
			spriteArr[key].SetSprite(colorStr+numArr[key]);
		}
		// Needs at least one sprite; this colour is what the fade starts from and what Destroy
		// restores.
		OriColor = spriteArr[0].color;
	}
	
	public IEnumerator NumTween(Vector3 scale)
	{
		// Timeline: a 0.3 s pop from zero scale, a 1 s rise of 0.75 units, then a fade and shrink
		// to 90% of the original scale over alphaTime (0.4 s), then Destroy.
		curTransform.localScale = Vector3.zero;
		LeanTween.scale(gameObject,scale,0.3f).setEase(LeanTweenType.easeOutBack);
		LeanTween.move(gameObject,curTransform.position+new Vector3(0f,0.75f,0f),1f);
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(ColorTween(alphaTime));
		LeanTween.scale(gameObject,oriScale * 0.9f,alphaTime);
		
		yield return new WaitForSeconds(alphaTime);
		Destroy();
	}
	
	IEnumerator ColorTween(float time)
	{
		Color curcolor = OriColor;
		curcolor.a = 1f;
		float curtime = 0;
		
		// k = 1/time, so alpha falls from 1 to 0 in time seconds, e.g. 2.5 per second for 0.4 s.
		float k = 1f/time;
		while(true)
		{	
			curtime += Time.deltaTime;
			curcolor.a -= Time.deltaTime * k;
			foreach(tk2dSprite sprite in spriteArr)
			{
				sprite.color = curcolor;
			}
			yield return 0;
			if(curtime >= time) break;
		}
		yield return 0;
	}
	public void Destroy()
	{
		foreach(tk2dSprite sprite in spriteArr)
			sprite.color = OriColor;
		
		// numLen from the last InitNum picks the pool list.
		JMFUtils.poolCs.AddNumPool(numLen,gameObject);
		
		gameObject.SetActive(false);
	}
}
