/*
 * Caps frames at 60, fetches the Levels controller, and registers itself as JMFUtils.levelUI.
 */
using UnityEngine;

public class LevelsUI : MonoBehaviour {
    public LevelUIControl levelUIControl;

	void Awake () {
	    Application.targetFrameRate = 60;
	    levelUIControl = GameObject.Find("Levels").GetComponent<LevelUIControl>();    
        JMFUtils.levelUI = this;
	}
}
