using UnityEngine;

public class HUDPlayer : MonoBehaviour
{
    public void SetStepNum(int n) { throw new System.NotImplementedException(); }
    public void SetStep(int i) { throw new System.NotImplementedException(); }
    public void Hide() { throw new System.NotImplementedException(); }
    public void Play() { throw new System.NotImplementedException(); }
    public void Stop() { throw new System.NotImplementedException(); }
}
