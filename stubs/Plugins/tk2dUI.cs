// Stand-in for the tk2d (2D Toolkit) plug-in: UI items raise press/release/click events; the manager reports input each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnRelease, OnClick;
	public tk2dUITouch Touch;
	public GameObject SendMessageTarget;
	public string SendMessageOnClickMethodName;
	bool pressed;

	// Host/test input: a finger goes down on the item at a screen position.
	public void Press(Vector2 pos)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		Touch.position = pos;
		if (!pressed) tk2dUIManager.Instance.held.Add(this);
		pressed = true;
		OnDown?.Invoke();
	}

	public void Release()
	{
		if (!pressed) return;
		pressed = false;
		tk2dUIManager.Instance.held.Remove(this);
		OnRelease?.Invoke();
		// In this stub, every release of a pressed item also counts as a click, unlike tk2d, which
		// raises OnClick only when the touch is released over the item.
		OnClick?.Invoke();
		if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			SendMessageTarget.SendMessage(SendMessageOnClickMethodName);
	}

	public void Click()
	{
		Press(Touch.position);
		Release();
	}
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	internal readonly List<tk2dUIItem> held = new List<tk2dUIItem>();
	public event Action OnInputUpdate;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	public static tk2dUIManager Instance__NoCreate
	{
		get { return instance; }
	}

	void Awake()
	{
		if (instance == null) instance = this;
	}

	void Update()
	{
		held.RemoveAll(i => i == null);
		if (held.Count > 0) OnInputUpdate?.Invoke();
	}
}
