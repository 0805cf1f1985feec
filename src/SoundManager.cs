using UnityEngine;

/// <summary>
/// Plays music and effect sounds through two AudioSources on one object made on first use. The mute
/// flags are kept here, so they also hold for sources made after the option was set.
/// </summary>
public static class SoundManager
{
    static AudioSource bgmSource;
    static AudioSource effectSource;
    static bool backgroundMuted;
    static bool effectMuted;

    static void Init()
    {
        if (bgmSource != null)
            return;

        GameObject obj = new GameObject("SoundManager");
        Object.DontDestroyOnLoad(obj);

        bgmSource = obj.AddComponent<AudioSource>();
        bgmSource.loop = true;
        bgmSource.mute = backgroundMuted;

        effectSource = obj.AddComponent<AudioSource>();
        effectSource.mute = effectMuted;
    }

    public static void PlayNormalBGM()
    {
        PlayBGM(Resources.Load<AudioClip>("Sound/BGM_Normal"));
    }

    public static void PlayBossBGM()
    {
        PlayBGM(Resources.Load<AudioClip>("Sound/BGM_Boss"));
    }

    static void PlayBGM(AudioClip clip)
    {
        Init();
        bgmSource.Stop();
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    public static void PlaySFX(AudioClip clip)
    {
        Init();
        effectSource.PlayOneShot(clip);
    }

    /// <summary>
    /// The number is a weapon's attack sound or a bullet's death sound from the tables; 39 is the
    /// explosion.
    /// </summary>
    public static void PlayWeaponeFireSound(int soundNumber)
    {
        PlaySFX(Resources.Load<AudioClip>("Sound/Weapone/" + soundNumber));
    }

    public static void MuteEffectSound(bool flag)
    {
        effectMuted = flag;
        Init();
        effectSource.mute = flag;
    }

    public static void MuteBackgroundSound(bool flag)
    {
        backgroundMuted = flag;
        Init();
        bgmSource.mute = flag;
    }
}
