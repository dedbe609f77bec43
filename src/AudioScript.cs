using UnityEngine;

/// <summary>
/// 音效与背景音乐播放器，放在入口场景，Awake时注册到JMFUtils.audioScript。
/// 这里没有音频设备，只记下最后播放的音效和音乐。
/// </summary>
public class AudioScript : MonoBehaviour
{
    public bool enableSoundFX = true;
    public bool enableBGM = true;
    public PlayFx lastSound;
    public int soundCount;
    public BgMusicType curBgMusic;
    public bool bgPlaying;

    void Awake()
    {
        JMFUtils.audioScript = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        SettingInfo info = SettingDataManager.GetInstance().GetSettingData();
        if (info != null)
        {
            enableSoundFX = info.soundstate;
            toggleBGM(info.musicstate);
        }
    }

    public void playSound(PlayFx fx)
    {
        if (!enableSoundFX)
        {
            return;
        }
        lastSound = fx;
        soundCount++;
    }

    public void PlayBgMusic(BgMusicType type)
    {
        curBgMusic = type;
        bgPlaying = enableBGM;
    }

    public void toggleBGM(bool on)
    {
        enableBGM = on;
        bgPlaying = on;
    }
}
