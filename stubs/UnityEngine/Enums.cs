// Stands in for the Unity engine enums that the scripts name (UnityEngine.KeyCode, TouchPhase,
// RuntimePlatform, TextureFormat) and the SleepTimeout constants. Values are Unity's.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        K = 107,
        L = 108,
        N = 110,
        Q = 113,
        S = 115,
        T = 116,
        RightControl = 305,
        LeftControl = 306
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
