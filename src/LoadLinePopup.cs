/*
 * Row view for a save file that shows the name passed to Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadLinePopup : MonoBehaviour
{
    public Text _txt_name_file;

    public void Setup(string name)
    {
        _txt_name_file.text = name;
    }
    
    public void DeleteSaveFile()
    {
    }
}
