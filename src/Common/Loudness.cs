using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Reads and sets an AudioSource's level as perceived loudness: the volume is the square of
    /// the loudness, so equal loudness steps sound like equal steps.
    /// </summary>
    public static class Loudness
    {
        public static float GetLoudness(AudioSource source)
        {
            return Mathf.Sqrt(source.volume);
        }

        public static void SetLoudness(AudioSource source, float loudness)
        {
            source.volume = loudness * loudness;
        }
    }
}
