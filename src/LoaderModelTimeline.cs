using UnityEngine;

public class LoaderModelTimeline : MonoBehaviour
{
    public static string MODEL_SELECTED = "";
    public static float loadingProgress = 0f;

    public delegate void ModelTimelineInitialized();
    public ModelTimelineInitialized modelTimelineInitialized;

    public Vector3 startCameraPosition;
    public Vector3 startCameraRotation;
    public Vector3 currentStartCameraPosition;
    public Vector3 currentStartCameraRotation;
    public int steps_num;
    public int currentPart;

    public void LoadTimeline() { throw new System.NotImplementedException(); }
    public MountingLine.Step step(int i) { throw new System.NotImplementedException(); }
    public void UpdateStepPositions(int i, float t, float f, bool visible) { throw new System.NotImplementedException(); }
    public bool thisStepChangePart(int i) { throw new System.NotImplementedException(); }
    public void UpdateStepFadingOut(float p) { throw new System.NotImplementedException(); }
    public void Restart() { throw new System.NotImplementedException(); }
    public void Tooltip(int i) { throw new System.NotImplementedException(); }
    public void OpenPopupStartStep(int i) { throw new System.NotImplementedException(); }
    public void OpenPopupEndStep(int i) { throw new System.NotImplementedException(); }
}
