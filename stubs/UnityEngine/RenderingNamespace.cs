// Stand-in for the UnityEngine.Rendering namespace, which DeviceCameraController names and
// uses nothing of.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
