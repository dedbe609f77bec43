public enum PowerType
{
    /// <summary>
    /// NONE is 0, the value of an unset PowerType field.
    /// </summary>
    NONE,
    POWH,           //横向消除的两个爆炸,棋盘消除 +  形
    POWV,           //竖向消除的两个爆炸，棋盘消除 + 形
    POWT,           //单独水平和垂直的两个爆炸，棋盘消除 T 形
    POW5,           //一排或者一列的消除      5形
    POW6,           //基础消除              简单的消除
}
