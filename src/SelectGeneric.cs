/*
 * Fills a selection entry. The title is translated through Localization with '$', upper-cased and
 * shown in _txt. The named sprite from Resources is set on _img at native size when an image is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SelectGeneric : MonoBehaviour {
    
    public Image _img;
    public Text _txt;

    public void SetupSelection( string name_sprite, string title )
    {
        _txt.text = (Localization.getTranslation(title, '$')).ToUpper();
        Sprite sprite = Resources.Load<Sprite>(name_sprite);
        if (_img != null)
        {
            _img.sprite = sprite;
            _img.SetNativeSize();
        }
    }
}
