using UnityEngine;

/// <summary>
/// The level's goals and moves. Every flag set must be met: a score level plays all its moves and
/// wins on reaching scoreToReach, the others win as soon as their goal is met; running out of
/// moves short of it offers the fail tips (GameTipUI), whose answer comes through JMFUtils.gameTip:
/// a purchase goes on with the level, a refusal fails it. The end goes to WinFailUIControl and
/// the play is reported (LevelStatManager).
/// </summary>
public class WinningConditions : MonoBehaviour {
	public TopUI topUI;
	public int allowedMoves = 20;
	public int moveNum;

	public bool isScoreGame;
	public int scoreToReach;
	public bool isGetTypesGame;
	public int[] numToGet = new int[6];
	public bool isTreasureGame;
	public int[] numOfTreasures = new int[1];
	public bool isJunkGame;
	public int[] numOfJunkToGet = new int[1];
	public bool isFindImgGame;
	public bool isDiggerGame;
	public int diggerToReach;
	public bool isClearAllIce;
	public bool isClearAllOily;
	public bool isClearAllShaded;

	public int[] gotTypes = new int[6];
	public int[] gotTreasures = new int[1];
	public int[] gotJunk = new int[1];
	public int diggerNum;
	float startTime;

	void Awake () {
		JMFUtils.wc = this;
		startTime = Time.time;
		if (topUI == null)
			topUI = gameObject.AddComponent<TopUI> ();
	}

	public int MovesLeft { get { return allowedMoves - moveNum; } }

	public void AddMoves (int num) {
		allowedMoves += num;
	}

	/// <summary>
	/// Counts a piece that left the board toward the colour, treasure and junk goals.
	/// </summary>
	public void Collect (GamePiece gp) {
		GameManager gm = JMFUtils.gm;
		int[] got = gp.pd == gm.treasurePiece ? gotTreasures : gp.pd == gm.junkPiece ? gotJunk : gp.pd.isMatchable () ? gotTypes : null;
		if (got != null && gp.slotNum < got.Length)
			got [gp.slotNum]++;
	}

	public void SetDiggerMoveNum (int num) {
		diggerNum += num;
	}

	static bool AllGot (int[] got, int[] need) {
		for (int i = 0; i < need.Length; i++) {
			if (i >= got.Length ? need [i] > 0 : got [i] < need [i])
				return false;
		}
		return true;
	}

	int PanelsLeft (PanelDefinition pnd, bool imgOnly) {
		int n = 0;
		foreach (Board b in JMFUtils.gm.board) {
			if (b.panel != null && b.panel.pnd == pnd && (!imgOnly || b.hasImg))
				n++;
		}
		return n;
	}

	public bool IsGoalReached () {
		GameManager gm = JMFUtils.gm;
		return (!isScoreGame || gm.score >= scoreToReach)
			&& (!isGetTypesGame || AllGot (gotTypes, numToGet))
			&& (!isTreasureGame || AllGot (gotTreasures, numOfTreasures))
			&& (!isJunkGame || AllGot (gotJunk, numOfJunkToGet))
			&& (!isFindImgGame || PanelsLeft (gm.shadedPanel, true) == 0)
			&& (!isDiggerGame || diggerNum >= diggerToReach)
			&& (!isClearAllIce || PanelsLeft (gm.frostPanel, false) == 0)
			&& (!isClearAllOily || PanelsLeft (gm.oilPanel, false) == 0)
			&& (!isClearAllShaded || PanelsLeft (gm.shadedPanel, false) == 0);
	}

	/// <summary>
	/// Called when the board rests after a move.
	/// </summary>
	public void CheckGameEnd () {
		bool goal = IsGoalReached ();
		if (goal && (!isScoreGame || MovesLeft <= 0))
			StartCoroutine (GameEnd (true));
		else if (MovesLeft <= 0)
			StartCoroutine (GameEnd (false));
	}

	/// <summary>
	/// The level is passed as bought (PassLevTip): it ends won.
	/// </summary>
	public void isFroceThrough () {
		StartCoroutine (GameEnd (true));
	}

	System.Collections.IEnumerator GameEnd (bool win) {
		JMFUtils.gm.isGameOver = true;
		JMFUtils.gameTip -= FailTipAnswer;
		GameStateManager.SetGameState (GameState.GameOvering);
		if (win) {
			JMFUtils.gm.animScript.doAnimOfPos (animType.gameSuccedAni, transform.position);
			yield return StartCoroutine (JMFUtils.winFailUIcontrol.WinImgTween (1.5f));
			JMFUtils.winFailUIcontrol.WinWindowSwitch ();
			LevelEnded (true);
		} else {
			GameTipUI tips = JMFUtils.AllGameTipUI;
			if (tips != null && isFindImgGame && tips.FindImgTip != null && PanelsLeft (JMFUtils.gm.shadedPanel, true) > 0) {
				JMFUtils.gameTip += FailTipAnswer;
				tips.PopFindImgTip ();
			} else if (tips != null && tips.add5StepTip != null) {
				JMFUtils.gameTip += FailTipAnswer;
				tips.PopAdd5StepsTip ();
			} else {
				FailTipAnswer (false);
			}
		}
	}

	/// <summary>
	/// The fail tip's answer: bought (more moves, the hidden image shown) the level goes on
	/// and the board is checked again; refused or left, the fail window.
	/// </summary>
	void FailTipAnswer (bool goOn) {
		JMFUtils.gameTip -= FailTipAnswer;
		if (goOn) {
			JMFUtils.gm.isGameOver = false;
			GameStateManager.SetGameState (GameState.OnGame);
			JMFUtils.gm.StartSettle ();
		} else {
			JMFUtils.winFailUIcontrol.FailWindowSwitch ();
			LevelEnded (false);
		}
	}

	void LevelEnded (bool win) {
		GameStateManager.SetGameState (GameState.GameOver);
		LevelStatInfo info = new LevelStatInfo ();
		info.nickname = SystemInfo.deviceName;
		info.loginID = JMFUtils.lsMgr.getSystemID ();
		info.stageNum = topUI.curLevel.ToString ();
		info.score = JMFUtils.gm.score;
		info.starNum = win ? JMFUtils.winFailUIcontrol.starnum : 0;
		info.winFlag = win ? 1 : 0;
		info.stepUsed = moveNum;
		info.timeUsed = ((int)(Time.time - startTime)).ToString ();
		JMFUtils.lsInfo = info;
		JMFUtils.lsMgr.InitstatData (info);
		JMFUtils.lsMgr.sendStatdata ();
	}

	/// <summary>
	/// What was still missing, for the fail window.
	/// </summary>
	public string GetFailGameTip () {
		GameManager gm = JMFUtils.gm;
		if (isScoreGame && gm.score < scoreToReach)
			return "还差" + (scoreToReach - gm.score) + "分";
		if (isGetTypesGame && !AllGot (gotTypes, numToGet))
			return "还有" + Missing (gotTypes, numToGet) + "个精灵没有收集";
		if (isTreasureGame && !AllGot (gotTreasures, numOfTreasures))
			return "还有" + Missing (gotTreasures, numOfTreasures) + "个宝箱没有收集";
		if (isJunkGame && !AllGot (gotJunk, numOfJunkToGet))
			return "还有" + Missing (gotJunk, numOfJunkToGet) + "个垃圾没有清除";
		if (isFindImgGame && PanelsLeft (gm.shadedPanel, true) > 0)
			return "没有找到图片";
		if (isDiggerGame && diggerNum < diggerToReach)
			return "还差" + (diggerToReach - diggerNum) + "步挖到宝藏";
		int panels = (isClearAllIce ? PanelsLeft (gm.frostPanel, false) : 0) + (isClearAllOily ? PanelsLeft (gm.oilPanel, false) : 0) + (isClearAllShaded ? PanelsLeft (gm.shadedPanel, false) : 0);
		return "还有" + panels + "块没有清除";
	}

	static int Missing (int[] got, int[] need) {
		int n = 0;
		for (int i = 0; i < need.Length; i++)
			n += Mathf.Max (0, need [i] - (i < got.Length ? got [i] : 0));
		return n;
	}
}
