/*
 * Animation kinds for board-wide effects, hits, combos, targets and per-colour power and broom
 * effects, numbered implicitly from 0.
 */
using UnityEngine;


public enum animType
{

	/// <summary>
	/// GLOBALDESTROY is 0 and NOMOREMOVES is 1; every later member's value depends on its position
	/// in this list.
	/// </summary>
	GLOBALDESTROY,
	NOMOREMOVES,

	//OLD
	ARROWH,//h
	ARROWV,
	ARROWVH,
	ARROWTX,
	STAR,
	RAINBOW,
	BOMB,
	//MOVE
	ROCKHIT,
	LOCKHIT,
	ICEHIT,
    SNOWHIT,
    SHADEHIT,
	//convert
	CONVERTSPEC,
	TREASURECOLLECTED,

	//5块
	five01,
	five02,
	five03,

	//扼杀关
	TargetAnim,
	//TL
	oilBreak,
	OilOut,
	flowerBreak,
	leafBreak,
	broomBreak,
	piranha,

	//4消
	remove4Ani_v,
	remove4Ani_h,

	bluePowAni,
	redPowAni,
	orangePowAni,
	yellowPowAni,
	greedPowAni,
	purplePowAni,

	trailing, //拖尾
	gameSuccedAni,
	usePropAni,	//使用道具特效
	starGetAni,	// 获取星星特效

	findImgAni,

	red_broomAni,
	yellow_broomAni,
	purple_broomAni,
	orange_broomAni,
	green_broomAni,
	blue_broomAni,
}
