/*
 * Plays all of the game's audio through one looping music source and one effect source, keeping
 * both in step with stored volume and mute settings. Awake publishes the component as Instance,
 * loads default settings and keeps its object alive across scene loads. Start then copies those
 * settings onto both sources and NGUI's sound volume and starts the music. The properties update
 * the stored value and the matching source together. Voice methods turn an enum value into an
 * array slot and skip any out-of-range or null clip instead of throwing.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by whichever instance ran Awake last; null until one has.
    /// </summary>
    private static AudioManager sInstance;

    private float mMusicVolume = 0f;
    private float mSfxVolume = 0f;
    private bool mMuteMusic = false;
    private bool mMuteSfx = false;

    public AudioSource MusicSource;
    public AudioSource SfxSource;
    public AudioClip[] ColorAnimalVoices;
    public AudioClip[] AnimalVoices;
    public AudioClip[] ColorVoices;
    public AudioClip[] ZhxVoices;
    public AudioClip[] RoundModeVoices;
    public AudioClip[] ChatMessageVoicesWoman;
    public AudioClip[] ChatMessageVoicesMan;

    public AudioClip MenuMusic;
    public AudioClip GameMusic;
  
    public static AudioManager Instance
    {
        get
        {
            return sInstance;
        }
    }
    public float SfxVolume
    {
        get
        {
            return mSfxVolume;
        }
        set
        {
            mSfxVolume = value;
            SfxSource.volume = value;
            // While effects are muted NGUI sounds stay at 0; unmuting restores this volume.
            NGUITools.soundVolume = mMuteSfx ? 0.0f : value;
        }
    }
    public float MusicVolume
    {
        get
        {
            return mMusicVolume;
        }
        set
        {
            mMusicVolume = value;
            MusicSource.volume = value;
        }
    }

    public bool IsMusicMute
    {
        get
        {
            return mMuteMusic;
        }
        set
        {
            mMuteMusic = value;
            MusicSource.mute = value;
        }
    }
    public bool IsSfxMute
    {
        get
        {
            return mMuteSfx;
        }
        set
        {
            mMuteSfx = value;
            SfxSource.mute = value;
            NGUITools.soundVolume = value == true ? 0.0f : mSfxVolume;
        }
    }

    void Awake()
    {
        sInstance = this;
        LoadConfig();
        GameObject.DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// Runs after Awake, so the values LoadConfig set are the ones pushed onto the sources here.
    /// </summary>
    void Start()
    {
        MusicSource.mute = mMuteMusic;
        SfxSource.mute = mMuteSfx;
        MusicSource.volume = mMusicVolume;
        SfxSource.volume = mSfxVolume;
        NGUITools.soundVolume = mSfxVolume;
        MusicSource.Play();
    }
    private void LoadConfig()
    {
        mMusicVolume = 0.5f;
        mSfxVolume = 0.5f;
        mMuteMusic = false;
        mMuteSfx = false;
    }
    public void PlaySound(AudioClip clip)
    {
        // SfxSource.volume already holds the effect volume, so the clip plays at full scale.
        SfxSource.PlayOneShot(clip);
    }
    public void PlayMusic(AudioClip music)
    {
        // Asking for the clip already assigned does nothing, so repeated calls don't restart the
        // track; a new clip replaces the old one and loops.
        if (MusicSource.clip != music)
        {
            MusicSource.loop = true;
            MusicSource.Stop();
            MusicSource.clip = music;
            MusicSource.Play();
        }
    }
    public void PlayVoice(LightColor color, AnimalType animal)
    {
        // The table is grouped by color, ANIMAL_COUNT entries per color, and both enum values are
        // shifted down by one; with ANIMAL_COUNT of 4, color 2 and animal 3 give (2-1)*4+3-1 = 6.
        int index = ((int)color - 1) * (int)AnimalType.ANIMAL_COUNT + (int)animal - 1;
        if (index >= 0 && index < ColorAnimalVoices.Length)
        {
            SfxSource.PlayOneShot(ColorAnimalVoices[index]);
        }
    }
    public void PlayVoice(LightColor color)
    {
        // A value of 0 maps to -1 and plays nothing; the same value-minus-one lookup serves
        // animals and ZhxVoices.
        int index = ((int)color - 1);
        if (index >= 0 && index < ColorVoices.Length)
        {
            SfxSource.PlayOneShot(ColorVoices[index]);
        }
    }
    public void PlayVoice(AnimalType animal)
    {
        int index = ((int)animal - 1);
        if (index >= 0 && index < AnimalVoices.Length)
        {
            SfxSource.PlayOneShot(AnimalVoices[index]);
        }
    }
    public void PlayVoice(ExtendMode zhx)
    {
        int index = ((int)zhx - 1);
        if (index >= 0 && index < ZhxVoices.Length)
        {
            SfxSource.PlayOneShot(ZhxVoices[index]);
        }
    }
    public void PlayVoice(RoundMode mode)
    {
        int index = ((int)mode - 1);
        // A null slot is skipped, so a mode can be left without a voice.
        if (index >= 0 && index < RoundModeVoices.Length && RoundModeVoices[index] != null)
        {
            SfxSource.PlayOneShot(RoundModeVoices[index]);
        }

    }
    public void PlayVoice(VoiceMode mode,int voideindex)
    {
        // Unlike the enum lookups, voideindex is used as a zero-based index as given; any mode
        // other than Woman reads the man's list.
        if (mode == VoiceMode.Woman)
        {
            if (voideindex >= 0 && voideindex < ChatMessageVoicesWoman.Length && ChatMessageVoicesWoman[voideindex] != null)
            {
                SfxSource.PlayOneShot(ChatMessageVoicesWoman[voideindex]);
            }
        }
        else
        {
            if (voideindex >= 0 && voideindex < ChatMessageVoicesMan.Length && ChatMessageVoicesMan[voideindex] != null)
            {
                SfxSource.PlayOneShot(ChatMessageVoicesMan[voideindex]);
            }
        }
          
    }
    public void PlayMenuMusic()
    {
        // Same guard as PlayMusic, fixed to MenuMusic; PlayGameMusic below does the same for
        // GameMusic.
        if (MusicSource.clip != MenuMusic)
        {
            MusicSource.loop = true;
            MusicSource.Stop();
            MusicSource.clip = MenuMusic;
            MusicSource.Play();
        }
    }
    public void PlayGameMusic()
    {
        if (MusicSource.clip != GameMusic)
        {
            MusicSource.loop = true;
            MusicSource.Stop();
            MusicSource.clip = GameMusic;
            MusicSource.Play();
        }
    }
}
