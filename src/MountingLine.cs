using UnityEngine;

/// <summary>
/// The mounting line of a model: the camera pose of each step and how the camera gets there.
/// </summary>
public class MountingLine
{
    public enum CameraType
    {
        LINEAR
    }

    public class Step
    {
        public Vector3 cam_pos;
        public Vector3 cam_rot;
        public CameraType cam_type;
    }
}
