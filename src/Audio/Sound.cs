/*
 * Sets an audio source's volume and pitch, converted to float, and then starts playback.
 */
using UnityEngine;

namespace Dorletra.Audio
{
    public static class Sound
    {
        public static void Play(AudioSource source, double volume = 1.0, double pitch = 1.0)
        {
            source.volume = (float)volume;
            source.pitch = (float)pitch;
            source.Play();
        }
    }
}
