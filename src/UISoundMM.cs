/*
 * Plays interface sounds on two AudioSources of this object. Source 0 loops audioClip[0] while
 * coins count, until stopped, and source 1 plays audioClip[1] once for a wage change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISoundMM : MonoBehaviour
{
    public AudioSource[] C_AudioSource;
    public AudioClip[] audioClip;

    // Use this for initialization
    void Start()
    {
        // Replaces any inspector assignment with this object's own sources, in component order.
        C_AudioSource = GetComponents<AudioSource>();
    }

    public void S_GetMyWage()
    {
        if (C_AudioSource[1].loop)
        {
            C_AudioSource[1].loop = false;
        }

        C_AudioSource[1].clip = audioClip[1];
        C_AudioSource[1].Play();
    }

    public void S_Play_CoinsUP()
    {
        if (!C_AudioSource[0].loop)
        {
            C_AudioSource[0].loop = true;
        }

        C_AudioSource[0].clip = audioClip[0];
        C_AudioSource[0].Play();
    }

    public void S_Play_Stop_CoinsUp()
    {
        if (C_AudioSource[0].loop)
        {
            C_AudioSource[0].loop = false;
        }

        C_AudioSource[0].Stop();
    }
}
