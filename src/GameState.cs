/// <summary>
/// 玩游戏状态
/// </summary>
public enum GameState
{
    /// <summary>
    /// 无效
    /// </summary>
    None,
    /// <summary>
    /// 正在玩
    /// </summary>
    OnGame,
    /// <summary>
    /// 游戏暂停
    /// </summary>
    GamePause,
    /// <summary>
    /// 操作结束，正在结算界面
    /// </summary>
    GameOvering,
    /// <summary>
    /// 游戏结束
    /// </summary>
    GameOver,
}
