/// <summary>
/// 接口调用枚举
/// </summary>
public enum ActionType
{
    /// <summary>
    /// These numbers are the request codes sent to the server. Changing one breaks that call.
    /// </summary>
    Regist = 1002,//注册
    Login = 1004,//登录登录
    ljLogin = 9001,//绿钻开放平台登录
    weiyunLogin = 9002,//微云登录
    QHLogin = 9003,//合作平台登录
    QHpay = 9004,//合作平台支付
    CreateRote = 1005,//创建角色
    World = 1008,//关卡更新
    SignInQ = 8001,//签到查询
    SignIn = 8002,//签到领取
    buyItem = 8101,//购买使用道具
    sendstat = 8201,//粘液炸弹领取
    order = 9101,//生成订单
    orderback = 9102,//支付后调用
    test = 100, //自己测试/
    ServerSyc = 8050,//同步平台
    ServerSyc1 = 8051,//同步平台 感叹号道具
    ServerSyc2 = 8052,//同步平台/已改，添加刷新多少次消除
    ClockSyc = 8053,//同步计时用的，过关后会有返回，有计时的道具会调
    ScoreSyc = 8054,//同步分数到后台记录
    ClientSyc2 = 8055,//同步某些关卡的数值(走刷新次数，奖励干锅辣椒)完成才计数，没有最后传今日总次数(南瓜消除的走这里)
    ScoreSend = 8056,//日常传数据
    ClientSyc1 = 8057,//同步某些关卡的数值(走刷新次数，奖励干锅辣椒)完成才计数，没有最后传今日总次数(拼图的走这里)
    bildBoard = 8301,//建筑和金币排行榜
    countryBoard = 8302,//国家力量
    FriendBoard = 8303,//好友建筑排行榜
    getServerMail = 8501,//获取邮件
    handleMail = 8502,//邮件处理
    PartnerMaint = 8601,//查询你帮助过的人
    PartnerQuery = 8602,//查询你被哪些人帮助
    addFriends = 8603,
    delFriends = 8604,
    sendGift = 8607,//赠送菜
    checkCode = 8701,//效验充值密码
    /// <summary>
    /// Values need not be in order, but each must stay unique, or two names would share one code.
    /// </summary>
    DeluxeGift = 8061,//龙晶礼包
    test1 = 9999, //自己测试接口
}
