/// <summary>
/// 声音按钮类型
/// </summary>
public enum soundButtonType
{
    /// <summary>
    /// Values 0 to 3, with an ON and OFF member each for FX and music.
    /// </summary>
    FX_ON,
    FX_OFF,
    MUSIC_ON,
    MUSIC_OFF,


}
