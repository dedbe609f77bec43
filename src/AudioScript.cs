/*
 * Holds the sound state for the whole game. Awake registers the object in JMFUtils and keeps it
 * through scene loads, and Start waits frame by frame for the saved settings before it applies
 * them.
 */
using System.Collections;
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

    // 设置随存档读入（AssetsDataLoad），读入后再应用
    IEnumerator Start()
    {
        SettingInfo info;
        while ((info = SettingDataManager.GetInstance().GetSettingData()) == null)
        {
            yield return null;
        }
        enableSoundFX = info.soundstate;
        toggleBGM(info.musicstate);
    }

    public void playSound(PlayFx fx)
    {
        // With effects off, nothing is recorded and soundCount does not advance.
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
        // The track type is kept even with music off; bgPlaying then stays false until toggleBGM
        // turns music on.
        bgPlaying = enableBGM;
    }

    public void toggleBGM(bool on)
    {
        enableBGM = on;
        bgPlaying = on;
    }
}
