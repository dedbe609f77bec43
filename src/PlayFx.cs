/// <summary>
/// 游戏音效 Id，指定音效播放游戏音效 Prefab 开发者可以自己添加
/// </summary>
public enum PlayFx
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so MATCHFX is 0 and WINDOWSHOWUP is 16, and
    /// inserting or reordering a member renumbers all later ones.
    /// </summary>
    MATCHFX,
	SPECIALMATCH,
	SWITCHFX,
	DROPFX,
	BADMOVEFX,
	ARROWFX,
	STAR,
	RAINBOW,
	GAMEOVER,
    ROCKP,
    LOCKP,
	ICEP,
    SHADEDP,
    CONVERTSPEC,
    TREASURECOLLECTED,
    BUTTONCLICK,
	WINDOWSHOWUP,

	LevelSuccessBgmusic,
	LevelFailBgMusic,

	LevelSuccessSound,
	LevelFailSound,

	GameBgMusic,
	MenuBgMusic,

	LevelSelectSound,
	PropSelectSound,

	/// <summary>
	/// LinkDestroySound1 to 8 take the consecutive values 25 to 32, and LinkSound1 to 4 follow at
	/// 33 to 36.
	/// </summary>
	LinkDestroySound1,
	LinkDestroySound2,
	LinkDestroySound3,
	LinkDestroySound4,
	LinkDestroySound5,
	LinkDestroySound6,
	LinkDestroySound7,
	LinkDestroySound8,
	
	LinkSound1,
	LinkSound2,
	LinkSound3,
	LinkSound4,
	
	LinkScoreSound1,
	LinkScoreSound2,
	LinkScoreSound3,

	AddStarSound,
	
	LevelSuccessStarSound,

	SignSound,


	TLFourCombine,  //TL
	OilBreak, // TL
	PiranhaDie, // TL

	BubbleBreak,

	Combine3,
	Combine4,

	StarFlay,

	AllSceneStar,

	PieceReset, // 洗牌
}
