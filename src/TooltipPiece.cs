using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tooltip of the step on screen: it names the pieces the step mounts.
/// </summary>
public class TooltipPiece : MonoBehaviour
{
    static TooltipPiece s_current;

    public GameObject _panel;
    public Text _txt;

    void Awake()
    {
        s_current = this;
        _panel.SetActive(false);
    }

    public static void Open(string text)
    {
        s_current._txt.text = text;
        s_current._panel.SetActive(true);
    }

    public static void Close()
    {
        s_current._panel.SetActive(false);
    }
}
