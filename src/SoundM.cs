using UnityEngine;

/// <summary>
/// Sound source 0 plays the fire sound, 1 the jump sound and 2 the footstep sound, each with the
/// clip of the same index.
/// </summary>
public class SoundM : MonoBehaviour
{
    /// <summary>
    /// Looks up the scene's SoundM on first use and caches it, as UIManager.UI_INSTANCE does.
    /// </summary>
    public static SoundM S_INSTANCE
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<SoundM>();
            }
            return s_instance;
        }
    }

    private static SoundM s_instance { get; set; }

    public AudioSource[] audioSources;
    public AudioClip[] audioClips;

    void Play(int _index)
    {
        audioSources[_index].clip = audioClips[_index];
        audioSources[_index].Play();
    }

    public void Sound_Fire() { Play(0); }
    public void Sound_Jump() { Play(1); }
    public void Sound_FootStep() { Play(2); }
}
