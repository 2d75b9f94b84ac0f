/*
 * List row for one save file. SetupLine stores the displayed name, the row's index and two
 * callbacks. SelectFile and CancelFile pass that index to their callback and do nothing when it is
 * null. The two sound methods play the button and cancel clips.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLine : MonoBehaviour
{
    public Text _text_name;
    public int _position_in_list;
    public ResponseSelectLine response_selcted;
    public CancelSelectLine response_cancel;


    public delegate void ResponseSelectLine(int n_line);
    public delegate void CancelSelectLine(int n_line);

    public void SetupLine(string name_file, int pos_file,ResponseSelectLine rsl,CancelSelectLine csl)
    {
        _text_name.text = name_file;
        // The index is the file's position in the caller's array, so it is only valid until that
        // array is rebuilt.
        _position_in_list = pos_file;

        this.response_selcted = rsl;
        this.response_cancel = csl;
    }

    public void SelectFile()
    {
        if(this.response_selcted != null)
        {
            this.response_selcted(this._position_in_list);
        }
    }

    public void CancelFile()
    {
        if (this.response_cancel != null)
        {
            response_cancel(this._position_in_list);
        }
    }

    public void PlayButtonSound()
    {
        TORDAZA.Sounds.PlayClip("Button", false);
    }

    public void PlayBackButton()
    {
        TORDAZA.Sounds.PlayClip("Cancel", false);
    }
}
