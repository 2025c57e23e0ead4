/*
 * Provides hooks for animation events: one starts the fire particle system, and two play an entry
 * of audios by index, either as background music at volume 0.5 or as a single non-looping sound.
 */
using UnityEngine;

public class EventAnim : MonoBehaviour
{
    public ParticleSystem fire;
    public AudioClip[] audios;

    public void Play()
    {
        fire.Play();
    } 
    public void playAudio(int i)
    {
        AppGlobal.UM.playBackMusic(audios[i],0.5f);
    }

    public void playOneAudio(int i)
    {
        AppGlobal.UM.playAudio(audios[i], false);
    }
}
