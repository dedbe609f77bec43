/*
 * Pools reusable objects and plays pop-up effects. Floating score numbers are kept in six lists by
 * digit count: SetScoreNum takes or builds one, and GameNumer hands it back through AddNumPool.
 * Other objects are pooled by name through GetNormalPool and AddNormalPool. Chain words are
 * instantiated once in Start under keys 4 to 7 and shown by ShowLinkWord. Start registers the pool
 * in JMFUtils.poolCs and sets isPooling before loading the "StartGame" scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePool : MonoBehaviour {
	
	public GameObject OneNumObj;
	public GameObject TwoNumObj;
	public GameObject ThreeNumObj;
	public GameObject FourNumObj;
	public GameObject FiveNumObj;
	public GameObject SixNumObj;
	
	public GameObject link_one;
	public GameObject link_two;
	public GameObject link_three;
	public GameObject link_four;
	
	/// <summary>
	/// Indexed by slotNum in SetScoreNum, so slotNum must be 0 to 5.
	/// </summary>
	private string[] ColorNumName = {"word_blue_00","word_yellow_00","word_green_00","word_red_00","word_orange_small_00","word_purple_small_00"};
	
	private List<GameObject> OneObjCloneLst = new List<GameObject>();
	private List<GameObject> TwoObjCloneLst = new List<GameObject>();
	private List<GameObject> ThreeObjCloneLst = new List<GameObject>();
	private List<GameObject> FourObjCloneLst = new List<GameObject>();
	private List<GameObject> FiveObjCloneLst = new List<GameObject>();
	private List<GameObject> SixObjCloneLst = new List<GameObject>();
	
	/// <summary>
	/// Maps digit count 1 to 6 to the prefab that GetPoolNumObj instantiates when its list is
	/// empty.
	/// </summary>
	private Hashtable numObjHs = new Hashtable();
	
	/// <summary>
	/// Keys are clone names ending in "(Clone)", as Instantiate names them.
	/// </summary>
	private Dictionary<string,List<GameObject>> normalObjPool = new Dictionary<string, List<GameObject>>();
	
	/// <summary>
	/// Chain words keyed by chain count; key 7 also serves every count above 7.
	/// </summary>
	private Dictionary<int,GameObject> linkDc = new Dictionary<int, GameObject>();

	// Use this for initialization
	void Start () {
	
		if(OneNumObj == null || TwoNumObj == null ||ThreeNumObj == null ||  FourNumObj == null||FiveNumObj == null||SixNumObj == null)
			Debug.LogWarning("number obj null!!!!");
		
		numObjHs.Add(1,OneNumObj);
		numObjHs.Add(2,TwoNumObj);
		numObjHs.Add(3,ThreeNumObj);
		numObjHs.Add(4,FourNumObj);
		numObjHs.Add(5,FiveNumObj);
		numObjHs.Add(6,SixNumObj);
		
		// Only assigned prefabs get an entry; a count with no entry makes ShowLinkWord return
		// without showing anything.
		if(link_one != null)
			linkDc.Add(4,(GameObject)Instantiate(link_one));
		if(link_two != null)
			linkDc.Add(5,(GameObject)Instantiate(link_two));
		if(link_three != null)
			linkDc.Add(6,(GameObject)Instantiate(link_three));
		if(link_four != null)
			linkDc.Add(7,(GameObject)Instantiate(link_four));
		
		foreach(GameObject gameobj in linkDc.Values)
		{
			gameobj.SetActive(false);
			gameobj.transform.parent = transform;
		}
		
		// PieceDrop checks isPooling and GameNumer calls poolCs, so both must be set before the
		// game scene starts.
		JMFUtils.poolCs = this;
		JMFUtils.isPooling = true;
		TimeStart();
	}
	
	private void TimeStart()
	{
		JMFUtils.LeveDataMgr.LoadScene("StartGame");
	}
	
	public void ExitScene()
	{
		// Clears only the name pools; the digit-count lists are kept.
		normalObjPool.Clear();
	}
	
	public void SetScoreNum(int num,int slotNum,Vector3 pos,Vector3 scale)
	{
		string numstr = num.ToString();
		// The digit count picks the pool, e.g. 250 gives "250", length 3, the ThreeNumObj pool;
		// numbers must have one to six digits, the only lengths with prefabs.
		int len = numstr.Length;
		
		GameObject gameobj = GetPoolNumObj(len);
		
		gameobj.transform.position = pos + new Vector3(0,0,-10);
		
		GameNumer gameNum = gameobj.GetComponent<GameNumer>();
		if(gameNum != null)
		{
			gameNum.InitNum(numstr,ColorNumName[slotNum]);
			StartCoroutine(gameNum.NumTween(scale));
		}
	}
	
	/// <summary>
	/// Takes the oldest pooled object from the front of the list and reactivates it; when that list
	/// is empty, instantiates the prefab and parents it under the pool.
	/// </summary>
	private GameObject GetPoolNumObj(int numLen)
	{
		GameObject numObj = null;
		switch(numLen)
		{
			case 1:
				if(OneObjCloneLst.Count > 0)
				{	numObj = OneObjCloneLst[0];
					OneObjCloneLst.RemoveAt(0);}
				break;
			case 2:
				if(TwoObjCloneLst.Count > 0)
				{	numObj = TwoObjCloneLst[0];
					TwoObjCloneLst.RemoveAt(0);}
				break;
			case 3:
				if(ThreeObjCloneLst.Count > 0)
				{	numObj = ThreeObjCloneLst[0];
					ThreeObjCloneLst.RemoveAt(0);}
				break;
			case 4:
				if(FourObjCloneLst.Count > 0)
				{	numObj = FourObjCloneLst[0];
					FourObjCloneLst.RemoveAt(0);}
				break;
			case 5:
				if(FiveObjCloneLst.Count > 0)
				{	numObj = FiveObjCloneLst[0];
					FiveObjCloneLst.RemoveAt(0);}
				break;
			case 6:
				if(SixObjCloneLst.Count > 0)
				{	numObj = SixObjCloneLst[0];
					SixObjCloneLst.RemoveAt(0);}
				break;
		}
		if(numObj == null)
		{
			numObj = (GameObject)Instantiate((GameObject)numObjHs[numLen]);
			numObj.transform.parent = transform;
		}
		else
			numObj.SetActive(true);
		
		return numObj;
	}
	
	/// <summary>
	/// Lengths outside 1 to 6 are ignored; the caller deactivates the object.
	/// </summary>
	public void AddNumPool(int numLen,GameObject obj)
	{
		switch(numLen)
		{
			case 1:
				OneObjCloneLst.Add(obj);
				break;
			case 2:
				TwoObjCloneLst.Add(obj);
				break;
			case 3:
				ThreeObjCloneLst.Add(obj);
				break;
			case 4:
				FourObjCloneLst.Add(obj);
				break;
			case 5:
				FiveObjCloneLst.Add(obj);
				break;
			case 6:
				SixObjCloneLst.Add(obj);
				break;
		}
	}
	
	/// <summary>
	/// Takes a prefab name: "Piece" looks up "Piece(Clone)". Returns null when nothing is pooled,
	/// so the caller must create the object itself.
	/// </summary>
	public GameObject GetNormalPool(string name)
	{
		name += "(Clone)";
		GameObject temoObj = null;
		if(normalObjPool.ContainsKey(name))
		{
			List<GameObject> objLst = normalObjPool[name];
			if(objLst.Count > 0)
			{
				temoObj = objLst[0];
				temoObj.SetActive(true);
				objLst.RemoveAt(0);
			}
		}
		return temoObj;
	}
	
	public void AddNormalPool(GameObject obj)
	{
		// Stops tweens so a running LeanTween does not keep changing an object that sits in the
		// pool.
		LeanTween.cancel(obj);
		// The key is the object's current name, so GetNormalPool("X") finds only objects named
		// "X(Clone)".
		string name = obj.name;
		if(normalObjPool.ContainsKey(name))
		{
			normalObjPool[name].Add(obj);
		}
		else
		{
			List<GameObject> objLst = new List<GameObject>();
			objLst.Add(obj);
			normalObjPool.Add(name,objLst);
		}
		obj.SetActive(false);
	}
	
	public void ShowLinkWord(int num)
	{
		GameObject word = null;
		// Counts above 7 fall back to key 7's word; other counts without an entry show nothing.
		if(!linkDc.TryGetValue(num,out word))
		{
			if(num > 7 && linkDc.ContainsKey(7))
				word = linkDc[7];
			else
				return;
		}
		
		// A word still on screen blocks repeats: no sound and no restart until LinkTween hides it.
		if(word.activeSelf)
			return;
		else
			word.SetActive(true);
		
		
		PlayLinkSound(num);
		StartCoroutine(LinkTween(word));
	}
	
	/// <summary>
	/// Count 4 plays LinkSound1, 5 plays LinkSound2, and 6 or any other count plays LinkSound3.
	/// </summary>
	private void PlayLinkSound(int num)
	{
		switch(num)
		{
			case 4:
				JMFUtils.audioScript.playSound(PlayFx.LinkSound1);
				break;
			case 5:
				JMFUtils.audioScript.playSound(PlayFx.LinkSound2);
				break;
			case 6:
				JMFUtils.audioScript.playSound(PlayFx.LinkSound3);
				break;
			default:
				JMFUtils.audioScript.playSound(PlayFx.LinkSound3);
				break;
		}
	}
	
	/// <summary>
	/// Places the word at a fixed point at 4x scale, bounces it to 1.8x in 0.3 s, holds until 0.6
	/// s, shrinks it to 0.3x in 0.15 s and hides it: 0.75 s in all.
	/// </summary>
	IEnumerator LinkTween(GameObject wordobj)
	{
		float delayTime = 0.3f;
		wordobj.transform.position = new Vector3(0f,11f,-15f);
		wordobj.transform.localScale = new Vector3(4f,4f,1f);
		LeanTween.scale(wordobj,new Vector2(1.8f,1.8f),delayTime).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(delayTime+0.3f);
		LeanTween.scale(wordobj,new Vector2(0.3f,0.3f),delayTime * 0.5f).setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds(delayTime * 0.5f);		
		wordobj.SetActive(false);
	}
	
	
}
