using UnityEngine;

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
