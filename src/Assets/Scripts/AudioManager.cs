/*
 * A MonoBehaviour singleton that plays music, GUI sounds and game sounds through AudioSources it
 * adds to its own GameObject. Awake sets Instance, but Initialize must run before any play or mute
 * call, because it creates the sources: one looping music source, one GUI source, and pools of
 * five game, three ouch and three scream sources. It also loads the voice-over clips. Game sounds
 * use the first idle source in a pool, and when all are busy the sound is dropped. The mute flags
 * are static and are checked before anything plays; muting also sets the affected volumes to zero.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    // Private properties
    private const int GAME_AUDIO_SOURCES = 5;
    private const int GAME_OUCH_SOURCES = 3;
    private const int GAME_SCREAM_SOURCES = 3;
    private const string VO_PATH = "Audio/Renvoza_VO";
    /// <summary>
    /// Static, so the mute state is held by the type rather than by an instance and can be read
    /// through the static properties below.
    /// </summary>
    private static bool m_audioMuted = false;
    private static bool m_musicMuted = false;
    private AudioSource m_musicSource;
    private AudioSource m_guiSource;
    private AudioSource[] m_gameSources;
    private AudioSource[] m_ouchSources;
    private AudioSource[] m_screamSources;

    // Public editor properties
    public AudioClip[] boyOuchSounds;
    public AudioClip[] girlOuchSounds;
    public AudioClip[] girlScreamSounds;
    // When adding new songs, be sure to update CouchGameSong and CouchBuyScreen
    public AudioClip music1;
    public AudioClip music2;
    public AudioClip music3;

    /// <summary>
    /// Filled by Initialize from every AudioClip found under the VO_PATH folder in Resources.
    /// </summary>
    private AudioClip[] m_voiceOvers;

    // Singleton instance
    private static AudioManager m_instance = null;
    public static AudioManager Instance
    {
        get { return m_instance; }
    }
    public static bool audioMuted { get { return m_audioMuted; } }
    public static bool musicMuted { get { return m_musicMuted; } }

    private void Awake()
    {
        // Since this component was added, we can assign Instance here
        m_instance = gameObject.GetComponent<AudioManager>();
    }

    public void Initialize()
    {
        // Each source is added at runtime with playOnAwake off. The music source loops, and the
        // one-shot sources do not.
        m_musicSource = gameObject.AddComponent<AudioSource>();
        m_musicSource.playOnAwake = false;
        m_musicSource.loop = true;

        m_guiSource = gameObject.AddComponent<AudioSource>();
        m_guiSource.playOnAwake = false;
        m_guiSource.loop = false;

        m_gameSources = new AudioSource[GAME_AUDIO_SOURCES];
        for (var i = 0; i < GAME_AUDIO_SOURCES; i++)
        {
            m_gameSources[i] = gameObject.AddComponent<AudioSource>();
            m_gameSources[i].playOnAwake = false;
            m_gameSources[i].loop = false;
        }

        m_ouchSources = new AudioSource[GAME_OUCH_SOURCES];
        for (var i = 0; i < GAME_OUCH_SOURCES; i++)
        {
            m_ouchSources[i] = gameObject.AddComponent<AudioSource>();
            m_ouchSources[i].playOnAwake = false;
            m_ouchSources[i].loop = false;
        }

        m_screamSources = new AudioSource[GAME_SCREAM_SOURCES];
        for (var i = 0; i < GAME_SCREAM_SOURCES; i++)
        {
            m_screamSources[i] = gameObject.AddComponent<AudioSource>();
            m_screamSources[i].playOnAwake = false;
            m_screamSources[i].loop = false;
        }

        // Resources.LoadAll returns an empty array when the folder holds no clips.
        m_voiceOvers = Resources.LoadAll<AudioClip>(VO_PATH);
    }

    // Mute game and GUI audio sources
    public void MuteAudio(bool mute)
    {
        AudioManager.m_audioMuted = mute;

        // Unmuting sets the volume to 1, not to a volume passed to an earlier play call.
        float vol = mute ? 0f : 1f;

        // Only the game pool and the GUI source get the new volume. The ouch and scream pools keep
        // theirs, but PlayRandomSound starts nothing while the flag is set.
        foreach (AudioSource audio in m_gameSources)
        {
            audio.volume = vol;
        }

        m_guiSource.volume = vol;
    }

    // Mute the music source
    public void MuteMusic(bool mute)
    {
        m_musicMuted = mute;

        float vol = mute ? 0f : 1f;

        // PlaySong later sets its own volume, so this value holds only until the next song starts.
        m_musicSource.volume = vol;
    }

    public void PlayRandomVO()
    {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Length - 1.
        int rand = UnityEngine.Random.Range(0, m_voiceOvers.Length);
        AudioClip clip = m_voiceOvers[rand];
        // The voice-over plays 0.4 seconds later through the game pool, so it obeys the audio mute
        // and not the music mute.
        PlaySoundClipDelayed(clip, AudioType.GAME_SOUND, 0.4f);
    }

    public void PlaySong(CouchGameSong clipType, float volume = 1.0f)
    {
        // While music is muted, the request is ignored and the current clip is not changed.
        if (!m_musicMuted)
        {
            // Looping is turned back on for each call, because CONGRATS turns it off and the
            // source is shared.
            m_musicSource.loop = true;
            AudioClip clip;

            switch (clipType)
            {
                case CouchGameSong.RENVOZA:
                    clip = music2;
                    break;
                case CouchGameSong.CONGRATS:
                    clip = music3;
                    m_musicSource.loop = false;
                    break;
                case CouchGameSong.LORVEZA_CALVENO_JAM:
                // Any value without its own case falls back to music1.
                default:
                    clip = music1;
                    break;
            }

            m_musicSource.clip = clip;
            m_musicSource.volume = volume;
            m_musicSource.Play();
        }
    }

    public void PlaySoundClipDelayed(AudioClip clip, AudioType audioType, float delay, float volume = 1.0f)
    {
        // The coroutine runs on this MonoBehaviour, so it stops if the component is disabled or
        // destroyed before the delay ends.
        StartCoroutine(PlaySoundClipDelayedCoroutine(clip, audioType, delay, volume));
    }

    private IEnumerator PlaySoundClipDelayedCoroutine(AudioClip clip, AudioType audioType, float delay, float volume = 1.0f)
    {
        yield return new WaitForSeconds(delay);

        // The mute flag is read when the delay ends, not when the sound was requested.
        PlaySoundClip(clip, audioType, volume);
    }

    // Play clip using an available source
    public void PlaySoundClip(AudioClip clip, AudioType audioType, float volume = 1.0f)
    {
        if (!m_audioMuted)
        {
            switch (audioType)
            {
                // The single GUI source is reused, so a new GUI sound cuts off one that is still
                // playing.
                case AudioType.GUI_SOUND:
                    m_guiSource.clip = clip;
                    m_guiSource.volume = volume;
                    m_guiSource.Play();
                    break;
                case AudioType.GAME_SOUND:
                    // The first idle source of the five is used; if all are playing, the clip is
                    // dropped. AudioType values without a case here play nothing.
                    foreach (var source in m_gameSources)
                    {
                        if (!source.isPlaying)
                        {
                            source.clip = clip;
                            source.volume = volume;
                            source.Play();
                            break;
                        }
                    }
                    break;
            }
        }
    }

    // Play random sound from specified category using an available source
    public void PlayRandomSound(AudioType audioType, float volume = 1.0f)
    {
        if (!m_audioMuted)
        {
            switch (audioType)
            {
                case AudioType.BOY_OUCH_SOUND:
                    // Boy and girl ouch sounds share the same three-source pool.
                    PlayFromSources(ref m_ouchSources, ref boyOuchSounds, volume);
                    break;
                case AudioType.GIRL_OUCH_SOUND:
                    PlayFromSources(ref m_ouchSources, ref girlOuchSounds, volume);
                    break;
                case AudioType.SCREAM_SOUND:
                    PlayFromSources(ref m_screamSources, ref girlScreamSounds, volume);
                    break;
            }
        }
    }

    /// <summary>
    /// Each play picks one random clip from the set, so the same clip can repeat. If every source
    /// in the pool is busy, nothing plays.
    /// </summary>
    private void PlayFromSources(ref AudioSource[] sources, ref AudioClip[] clips, float volume)
    {
        foreach (var source in sources)
        {
            if (!source.isPlaying)
            {
                source.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
                source.volume = volume;
                source.Play();
                break;
            }
        }
    }
}
