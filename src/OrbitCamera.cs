using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
    public void Init() { throw new System.NotImplementedException(); }
}
