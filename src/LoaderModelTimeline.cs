using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Loads the mounting timeline of MODEL_SELECTED from StreamingAssets/Timeline/&lt;model&gt;.json
/// and places its pieces. Step 0 is the start state (no pieces); steps 1..steps_num each belong
/// to a part and move their pieces into place from an offset.
/// </summary>
public class LoaderModelTimeline : MonoBehaviour
{
    public static string MODEL_SELECTED = "";
    public static float loadingProgress = 0f;

    public delegate void ModelTimelineInitialized();
    public ModelTimelineInitialized modelTimelineInitialized;

    public Vector3 startCameraPosition;
    public Vector3 startCameraRotation;
    public int steps_num;

    class Piece
    {
        public GameObject go;
        public Vector3 pos;
        public Vector3 from;
    }

    class TimelineStep
    {
        public MountingLine.Step cam = new MountingLine.Step();
        public int part;
        public string tooltip;
        public JSONNode popup_start;
        public JSONNode popup_end;
        public List<Piece> pieces = new List<Piece>();
    }

    List<MountingLine.Step> _parts = new List<MountingLine.Step>();
    List<TimelineStep> _steps = new List<TimelineStep>();

    // La parte sullo schermo: quella dell'ultimo step mostrato, o la seguente dopo il fading out
    int _current_part;

    // L'ultimo step messo al suo posto: il Play riprende dal seguente
    int _step_in_place;

    // La parte in cui riprende il Play: quella dello step dopo l'ultimo messo al suo posto
    int playPart
    {
        get { return _steps[Mathf.Min(_step_in_place + 1, steps_num)].part; }
    }

    public int currentPart
    {
        get { return _current_part; }
    }

    public Vector3 currentStartCameraPosition
    {
        get { return _parts[playPart].cam_pos; }
    }

    public Vector3 currentStartCameraRotation
    {
        get { return _parts[playPart].cam_rot; }
    }

    public void LoadTimeline()
    {
        loadingProgress = 0f;
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        WWW file = new WWW("file://" + Application.streamingAssetsPath + "/Timeline/" + MODEL_SELECTED + ".json");
        yield return file;

        if (file.error != null)
        {
            Debug.LogError("Timeline not found: " + MODEL_SELECTED);
            yield break;
        }

        JSONNode root = JSON.Parse(file.text);
        MountingLine.Step start = ReadCamera(root["camera"], null);
        startCameraPosition = start.cam_pos;
        startCameraRotation = start.cam_rot;

        JSONArray parts = root["parts"].AsArray;
        for (int i = 0; i < parts.Count; i++)
            _parts.Add(ReadCamera(parts[i]["camera"], null));

        JSONArray steps = root["steps"].AsArray;
        steps_num = steps.Count;

        TimelineStep zero = new TimelineStep();
        zero.cam = start;
        _steps.Add(zero);

        for (int i = 0; i < steps.Count; i++)
        {
            JSONNode s = steps[i];
            TimelineStep ts = new TimelineStep();
            ts.cam = ReadCamera(s["camera"], s["type"]);
            ts.part = s["part"].AsInt;
            ts.tooltip = s["tooltip"];
            ts.popup_start = s["popup_start"];
            ts.popup_end = s["popup_end"];

            JSONArray pieces = s["pieces"].AsArray;
            for (int p = 0; p < pieces.Count; p++)
            {
                Piece pc = new Piece();
                // Segnaposto: nessuna mesh
                pc.go = new GameObject(pieces[p]["name"]);
                pc.go.transform.SetParent(transform, false);
                pc.pos = ReadVector(pieces[p]["pos"]);
                pc.from = ReadVector(pieces[p]["from"]);
                pc.go.SetActive(false);
                ts.pieces.Add(pc);
            }
            _steps.Add(ts);

            loadingProgress = (float)(i + 1) / (steps.Count + 1);
            yield return null;
        }

        _steps[0].part = steps_num > 0 ? _steps[1].part : 0;
        Restart();

        loadingProgress = 1f;
        if (modelTimelineInitialized != null)
            modelTimelineInitialized();
    }

    static MountingLine.Step ReadCamera(JSONNode cam, string type)
    {
        MountingLine.Step s = new MountingLine.Step();
        s.cam_pos = ReadVector(cam["pos"]);
        s.cam_rot = ReadVector(cam["rot"]);
        if (type != null)
            s.cam_type = (MountingLine.CameraType)System.Enum.Parse(typeof(MountingLine.CameraType), type);
        return s;
    }

    static Vector3 ReadVector(JSONNode v)
    {
        if (v == null)
            return Vector3.zero;
        return new Vector3(ReadFloat(v[0]), ReadFloat(v[1]), ReadFloat(v[2]));
    }

    static float ReadFloat(string n)
    {
        return float.Parse(n, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The step i (0: the start pose); it becomes the step on screen, and its part the current one.
    /// </summary>
    public MountingLine.Step step(int i)
    {
        _current_part = _steps[i].part;
        return _steps[i].cam;
    }

    /// <summary>
    /// Pieces of step i at t (1: away at their offset, 0: in place); they appear over the first f
    /// of the way. Steps of another part than the current one are set aside (hidden); a step of a
    /// later part shown (Play from the last step of a part) sets the current part aside at once.
    /// </summary>
    public void UpdateStepPositions(int i, float t, float f, bool visible)
    {
        TimelineStep s = _steps[i];
        if (visible && s.part > _current_part)
            UpdateStepFadingOut(1f);
        if (visible && t == 0f)
            _step_in_place = i;
        foreach (Piece pc in s.pieces)
        {
            pc.go.SetActive(visible && s.part == _current_part);
            pc.go.transform.localPosition = pc.pos + pc.from * t;
            pc.go.transform.localScale = Vector3.one * Mathf.Clamp01((1f - t) / f);
        }
    }

    /// <summary>
    /// Step i begins a part after the one on screen: the current part must be set aside first.
    /// </summary>
    public bool thisStepChangePart(int i)
    {
        return i >= 0 && i <= steps_num && _steps[i].part > _current_part;
    }

    /// <summary>
    /// The current part shrinks away (p from 0 to 1); at the end the next part becomes current.
    /// </summary>
    public void UpdateStepFadingOut(float p)
    {
        foreach (TimelineStep s in _steps)
        {
            if (s.part != _current_part)
                continue;
            foreach (Piece pc in s.pieces)
            {
                pc.go.transform.localScale = Vector3.one * (1f - p);
                if (p >= 1f)
                    pc.go.SetActive(false);
            }
        }
        if (p >= 1f && _current_part < _parts.Count - 1)
            _current_part++;
    }

    public void Restart()
    {
        for (int i = 0; i <= steps_num; i++)
            foreach (Piece pc in _steps[i].pieces)
                pc.go.SetActive(false);
        _current_part = _steps[0].part;
        _step_in_place = 0;
    }

    public void Tooltip(int i)
    {
        string text = _steps[i].tooltip;
        if (string.IsNullOrEmpty(text))
            TooltipPiece.Close();
        else
            TooltipPiece.Open(Localization.getTranslation(text, '$'));
    }

    // i: the step before the one starting (PlayerModelTimeline passes the index less one)
    public void OpenPopupStartStep(int i)
    {
        if (i + 1 >= 1 && i + 1 <= steps_num)
            OpenPopup(_steps[i + 1].popup_start);
    }

    public void OpenPopupEndStep(int i)
    {
        if (i >= 1 && i <= steps_num)
            OpenPopup(_steps[i].popup_end);
    }

    void OpenPopup(JSONNode popup)
    {
        if (popup == null)
            return;
        SystemPopup.OpenSimplePopUp(popup["title"], popup["body"], ClosedPopupStep);
    }

    // Con una risposta il popup ha il suo bottone OK e ferma il player finché non si chiude
    void ClosedPopupStep(RESPONSE_POPUP rp)
    {
    }
}
