/*
 * Moves a board piece to its target cell. init reads speed settings from JMFUtils.gm; UpdateTopos
 * sets the target and direction and starts startMove, which speeds up each frame until the piece
 * reaches the target height, snaps it there and calls master.AnimationEffect. BounceMove plays the
 * landing rebound, and DestroyPiece shrinks the piece, then pools or destroys it.
 */
using UnityEngine;
using System.Collections;

public class PieceDrop : MonoBehaviour {
	
	public Board master;
	
	private Vector3 toPos;
	public Transform target;
	public float curSpeed;
	private float maxSpeed;
	private float accelerat;
	private float boundAccelerat;
	private Vector3 curDir = Vector3.down;
	private Transform curTransform;
	private Vector3 oriPosition;
	private int nextX;
	private int nextY;
	private bool havebound = true;
	private bool inDestory = false;
	private GamePiece curPiece;
	
	public float smoothTime = 0.3f;
	Vector3 velocity = Vector3.zero;
	
	void Start()
	{
		oriPosition = transform.position;
		curTransform = transform;
	}
	
	/// <summary>
	/// Call before a move, since maxSpeed and accelerat are read only here.
	/// </summary>
	public void init()
	{
		maxSpeed = JMFUtils.gm.maxSpeed;
		boundAccelerat = JMFUtils.gm.boundAccelerated;
		accelerat = JMFUtils.gm.accelerated;
		if(JMFUtils.gm.acceleratedVelocity)
		{
			CurSpeed = 0;
		}
		else
		{
			CurSpeed = JMFUtils.gm.constantSpeed;
		}
	}
	
	public void UpdateTopos(Vector3 pos,int dirnum,int nextX,int nextY,GamePiece piece)
	{
		// UpdateTopos may run before Start has cached the transform.
		if(curTransform == null)
			curTransform = transform;
		curPiece = piece;
		toPos = pos;
		this.nextX = nextX;
		this.nextY = nextY;

		// dirnum 0 is straight down, 1 down-left, any other value down-right; havebound is true
		// for every dirnum.
		if (dirnum == 0){
			curDir = Vector3.down;
			havebound = true;
		}
		else if (dirnum == 1){
			curDir = new Vector3(-1, -1,0);
			havebound = true;
		}
		else {
			curDir = new Vector3(1, -1,0);
			havebound = true;
		}
		// Normalising keeps diagonal speed equal to straight speed: (-1,-1) becomes about
		// (-0.707,-0.707).
		curDir = curDir.normalized;

		StartCoroutine(startMove());
	}
	
	IEnumerator startMove()
	{		
		while(true)
		{
			if(JMFUtils.gm.acceleratedVelocity)
			{
				// accelerat is added once per frame, then the speed is clamped to maxSpeed.
				curSpeed += accelerat;
			}
			else
			{
				curSpeed = JMFUtils.gm.constantSpeed;
			}
			if(curSpeed >= maxSpeed)
			{
				curSpeed = maxSpeed;
			}
			
			curTransform.Translate(curDir*curSpeed*Time.deltaTime);
			// Only y is compared, so diagonal moves also end when the piece reaches or passes the
			// target height.
			if(curTransform.position.y - toPos.y <= 0)
			{
				curTransform.position = toPos;
				StopMove();
				curPiece.master.AnimationEffect(nextX,nextY,havebound,curDir);
				break;
			}
			yield return 0;
		}
	}
	
	public void BounceMove()
	{
		StartCoroutine(BounceTween());
	}
	
	IEnumerator BounceTween()
	{
		// Each rebound starts a bounceNum-th of the first speed slower: with bounceNum 4 the rebound
		// speeds run 100%, 75%, 50%, 25% of the first until the speed falls below 1.
		float bounceSpeed = CurSpeed * JMFUtils.gm.zFnum;
		// The rebound starts at the landing speed times zFnum; boundAccelerat is taken off each
		// frame, so the piece rises, slows and falls back.
		float curBoundSpeed = CurSpeed * JMFUtils.gm.zFnum;
		float gapnum = bounceSpeed / JMFUtils.gm.bounceNum;
		while(true)
		{
			curBoundSpeed -= boundAccelerat;
			
			curTransform.Translate(Vector3.up*curBoundSpeed*Time.deltaTime);
			if(curTransform.position.y - toPos.y < 0)
			{
				bounceSpeed -= gapnum;
				curBoundSpeed = bounceSpeed;
				if (JMFUtils.isGuide)
				{
					// In guide mode the piece snaps to its GamePiece position instead of toPos.
					curTransform.position = curPiece.position;
				}
				else
				{	
					curTransform.position = toPos;
				}
				if(curBoundSpeed < 1)
					break;
			}
			yield return 0;
		}
	}
	
	/// <summary>
	/// Ignored while DestroyP runs, so the shrink still finishes.
	/// </summary>
	public void StopMove()
	{
		if(!inDestory)
			StopAllCoroutines();
	}
	
	public float CurSpeed{
		get{
			return curSpeed;
		}
		set{
			curSpeed = value;
		}
	}
	
	public void DestroyPiece()
	{
		StartCoroutine(DestroyP());
	}
	
	public void SetToPos(Vector3 pos)
	{	
		toPos = pos;
	}
	
	IEnumerator DestroyP()
	{	
		inDestory = true;
		
		// isPooling is set by GamePool.Start.
		if(JMFUtils.isPooling)
		{
			LeanTween.scale(gameObject,new Vector2(0.2f,0.2f),0.3f);
			yield return new WaitForSeconds(0.3f);
			// Scale, tracker and the destroy mark are reset before pooling so a reused piece starts normal.
			curTransform.localScale = Vector3.one;
			GetComponent<PieceTracker>().enabled = true;
			inDestory = false;
			JMFUtils.poolCs.AddNormalPool(gameObject);
		}
		else
		{
			LeanTween.scale(gameObject,new Vector2(0.2f,0.2f),0.3f);
			yield return new WaitForSeconds(0.3f);
			Destroy(gameObject);
		}
		
	}
	
}
