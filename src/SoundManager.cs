using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent sound player: plays the clips from Resources "Sounds/" on its own AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private const string SOUND_PATH = "Sounds/";

    private static SoundManager instance = null;

    private AudioSource m_audioSource;
    private Dictionary<string, AudioClip> m_arrClips;

    public static SoundManager GetInstance()
    {
        return instance;
    }
    //--------------------------------------------------------------

    void Awake()
    {
        // First instance wins; a later copy brought in by a scene load destroys itself.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        m_audioSource = GetComponent<AudioSource>();
        m_arrClips = new Dictionary<string, AudioClip>();
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Plays the named clip once, over whatever is playing. No caller asks for a loop.
    /// </summary>
    public void PlaySound(string name, bool loop = false)
    {
        // Clips are loaded on first use and kept.
        if (!m_arrClips.ContainsKey(name))
        {
            m_arrClips.Add(name, (AudioClip)Resources.Load(SOUND_PATH + name, typeof(AudioClip)));
        }

        m_audioSource.PlayOneShot(m_arrClips[name]);
    }
}
