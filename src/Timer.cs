using UnityEngine;

/// <summary>
/// Counts a duration from Start; Update returns true once, on the call that reaches it.
/// </summary>
[System.Serializable]
public class Timer
{
    public enum Type { NORMAL }

    public Type type = Type.NORMAL;
    public float duration;
    public bool running;
    public bool ended;
    public float progress;

    private float _elapsed;

    public void Start(float duration, Type type = Type.NORMAL)
    {
        this.duration = duration;
        this.type = type;
        _elapsed = 0f;
        progress = 0f;
        running = true;
        ended = false;
    }

    // A delta of -1 takes the frame's Time.deltaTime.
    public bool Update(float delta = -1f)
    {
        if (!running)
        {
            return false;
        }
        _elapsed += delta < 0f ? Time.deltaTime : delta;
        if (_elapsed >= duration)
        {
            ForceEnd();
            return true;
        }
        progress = _elapsed / duration;
        return false;
    }

    public void Stop()
    {
        running = false;
        ended = false;
    }

    public void ForceEnd()
    {
        running = false;
        ended = true;
        progress = 1f;
    }
}
