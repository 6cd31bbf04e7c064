/*
 * Keeps two AudioSources, one for music and one for sounds, and checks a PlayerPrefs switch on
 * every Play call. Awake sets the static instance and adds any missing source, so both sources
 * exist before Start picks a random music clip. Looping and pop-up sounds share the sound source,
 * so each replaces the other, while PlaySound's one-shots layer over it.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music. The switches live in PlayerPrefs "music" and "sound"; only a
/// stored "0" means off. Passing NONE to a Play method stops what that method plays.
/// </summary>
public class MusicManagerScript : MonoBehaviour
{
    public static MusicManagerScript instance;

    [Header("Sounds")]
    public AudioClip NONE;
    public AudioClip TAP;
    public AudioClip SELECTION_CLICK;
    public AudioClip WING;
    public AudioClip TICTAC;
    public AudioClip SLOT_LEVER;
    public AudioClip SLOT_SPIN;
    public AudioClip SLOT_STOP;
    public AudioClip POWER_UP;
    public AudioClip NEW_BADGE;
    public AudioClip NOTIFICATION;
    public AudioClip WARNING;
    public AudioClip TOUR_COMPLETE;
    public AudioClip ERROR_OCCUR;
    public AudioClip PUZZLE_PLACE;
    public AudioClip BOMB;

    [Header("Music")]
    public AudioClip[] musicClips;

    [Header("Sources")]
    public AudioSource music;
    public AudioSource sound;

    void Awake()
    {
        // Each Awake overwrites instance, so the last one to wake wins.
        instance = this;
        if (music == null)
        {
            music = gameObject.AddComponent<AudioSource>();
        }
        if (sound == null)
        {
            sound = gameObject.AddComponent<AudioSource>();
        }
    }

    void Start()
    {
        PlayMusicRandom();
    }

    public bool IsSoundOn()
    {
        return !PlayerPrefs.GetString("sound").Equals("0");
    }

    private bool IsMusicOn()
    {
        return !PlayerPrefs.GetString("music").Equals("0");
    }

    private bool IsNone(AudioClip clip)
    {
        return clip == null || clip == NONE;
    }

    /// <summary>
    /// One-shot sound; it does not stop the sound already playing.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (!IsNone(clip) && IsSoundOn())
        {
            sound.PlayOneShot(clip);
        }
    }

    public void PlaySoundAchievement(AudioClip clip)
    {
        PlaySound(clip);
    }

    /// <summary>
    /// Replaces the current looping or pop-up sound; NONE stops it.
    /// </summary>
    public void PlaySoundLoop(AudioClip clip)
    {
        Play(sound, clip, true, IsSoundOn());
    }

    public void PlaySoundPopup(AudioClip clip)
    {
        Play(sound, clip, false, IsSoundOn());
    }

    public void PlayMusic(AudioClip clip)
    {
        Play(music, clip, true, IsMusicOn());
    }

    public void PlayMusicRandom()
    {
        if (musicClips != null && musicClips.Length > 0)
        {
            // The integer Random.Range excludes its maximum, so every index from 0 to Length-1 can
            // be picked.
            PlayMusic(musicClips[Random.Range(0, musicClips.Length)]);
        }
    }

    private void Play(AudioSource source, AudioClip clip, bool loop, bool on)
    {
        // The clip is stored even when the switch is off, so a later EnableMusic(true) can play
        // it.
        source.Stop();
        if (IsNone(clip))
        {
            source.clip = null;
            return;
        }
        source.clip = clip;
        source.loop = loop;
        if (on)
        {
            source.Play();
        }
    }

    public void EnableMusic(bool value)
    {
        PlayerPrefUtil.Merge("music", value ? "1" : "0");
        // Turning music on resumes the stored clip from its start, or picks a random one when none
        // is stored.
        if (!value)
        {
            music.Stop();
        }
        else if (music.clip != null)
        {
            music.Play();
        }
        else
        {
            PlayMusicRandom();
        }
    }

    public void EnableSound(bool value)
    {
        // Turning sound on restarts nothing; only later calls play.
        PlayerPrefUtil.Merge("sound", value ? "1" : "0");
        if (!value)
        {
            sound.Stop();
        }
    }
}
