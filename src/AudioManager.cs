/*
 * Both sources sit on one "AudioManager" object that init makes on first use. Every play loads its
 * clip from "Audio/" plus the name, and the background source loops.
 */
using UnityEngine;

/// <summary>
/// Background music and effects; while m_isStop is set nothing plays.
/// </summary>
public class AudioManager
{
    public static bool m_isStop = false;
    private static AudioSource m_bgm;
    private static AudioSource m_effect;

    private static void init()
    {
        if (m_bgm == null)
        {
            GameObject obj = new GameObject("AudioManager");
            m_bgm = obj.AddComponent<AudioSource>();
            m_bgm.loop = true;
            m_effect = obj.AddComponent<AudioSource>();
        }
    }

    public static void SetBGMVolume(int volume)
    {
        init();
        // volume is on a 0 to 100 scale, so 50 becomes 0.5.
        m_bgm.volume = volume / 100f;
    }

    public static void PlayBGM(string name)
    {
        // The flag is only checked when starting playback. StopBGM and SetBGMVolume ignore it, and
        // setting it does not stop sound already playing.
        if (m_isStop)
        {
            return;
        }
        init();
        m_bgm.clip = ResourcesLoad.Load<AudioClip>("Audio/" + name);
        m_bgm.Play();
    }

    public static void StopBGM()
    {
        init();
        m_bgm.Stop();
    }

    // isLoop repeats the effect; isBreak stops the effect playing before.
    public static void PlayEffectAudio(string name, bool isLoop = false, bool isBreak = false)
    {
        if (m_isStop)
        {
            return;
        }
        init();
        if (isBreak)
        {
            m_effect.Stop();
        }
        m_effect.clip = ResourcesLoad.Load<AudioClip>("Audio/" + name);
        m_effect.loop = isLoop;
        m_effect.Play();
    }
}
