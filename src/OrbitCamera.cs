using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the camera round its pivot while a drag that began off the HUD goes on. The pivot is
/// the point the camera looks at, as far as the target: Init reads it again from the camera.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    public Transform target;
    public float speed = 0.3f;

    Vector3 _pivot;
    float _distance;
    float _yaw;
    float _pitch;
    bool _dragging;
    Vector3 _last;

    public void Init()
    {
        _distance = (transform.position - target.position).magnitude;
        _pivot = transform.position + transform.rotation * Vector3.forward * _distance;
        Vector3 e = transform.eulerAngles;
        _pitch = e.x > 180f ? e.x - 360f : e.x;
        _yaw = e.y;
        _dragging = false;
        enabled = true;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _dragging = !OverHUD(Input.mousePosition);
            _last = Input.mousePosition;
        }
        if (!_dragging || !Input.GetMouseButton(0))
            return;

        Vector3 d = Input.mousePosition - _last;
        _last = Input.mousePosition;
        _yaw += d.x * speed;
        _pitch = Mathf.Clamp(_pitch - d.y * speed, -80f, 80f);

        transform.eulerAngles = new Vector3(_pitch, _yaw, 0f);
        transform.position = _pivot - transform.rotation * Vector3.forward * _distance;
    }

    static bool OverHUD(Vector2 at)
    {
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = at }, hits);
        return hits.Count > 0;
    }
}
