using UnityEngine;

namespace TORDAZA
{
    /// <summary>
    /// Interface clips by name; here a played clip is only logged.
    /// </summary>
    public static class Sounds
    {
        public static void PlayClip(string clip, bool loop = false)
        {
            Debug.Log("sound: " + clip + (loop ? " (loop)" : ""));
        }
    }
}
