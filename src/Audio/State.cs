using System;
using UnityEngine;

namespace Dorletra.Audio
{
    /// <summary>
    /// The pitch for a quick repeat of a sound: it rises by step while repeats come within
    /// Interval seconds of each other, and is back to 1 after a longer pause.
    /// </summary>
    [Serializable]
    public struct State
    {
        public const float Interval = 0.5f;

        private double pitch;

        private float time;

        public double Update(double step)
        {
            pitch = pitch > 0.0 && Time.time - time < Interval ? pitch + step : 1.0;
            time = Time.time;
            return pitch;
        }
    }
}
