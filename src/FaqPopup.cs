/*
 * Shows FAQ pages in a popup, reusing the base popup's title, body texts and _go_to_add container.
 * Show starts at page zero and gets a JSON array of pages from FaqManager; if it gets one, it
 * draws the first page and makes the popup visible. SetPage draws the current page's localized
 * title and description and an optional image. ChangePage moves by a signed step and redraws only
 * when the result is a valid page.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
public class FaqPopup : SimplePopup
{
    public GameObject _btn_right;
    public GameObject _btn_left;

    int _actual_page;
    JSONArray _ar_pages;

    // Use this for initialization
    void Start()
    {
    }

    public void Show(ButtonResponse cp)
    {
        _actual_page = 0;
        this._callback_popup = cp;
        _ar_pages = FaqManager.ShowFaq();
        // When no page array comes back, the popup stays hidden and SetPage is never reached.
        if (_ar_pages == null) return;
        SetPage();
        gameObject.SetActive(true);
    }

    void SetPage()
    {
        // The arrows hide at the ends. With 3 pages, page 0 shows only the right arrow and page 2
        // only the left; a single page hides both.
        _btn_right.SetActive(_actual_page != _ar_pages.Count - 1);
        _btn_left.SetActive(_actual_page != 0);
        JSONNode node = _ar_pages[_actual_page];

        _txt_title.text = Localization.getTranslation((string)node["title"], '$');

        string img = (string)node["image"];
        // An image name needs at least two characters to count, so "a" is treated as no image.
        // Without an image the plain body shows; with one, the text beside the image shows. Both
        // get the same description.
        _txt_image_body.gameObject.SetActive((img != null && img.Length > 1));
        _txt_body.gameObject.SetActive(!(img != null && img.Length > 1));

        string description = Localization.getTranslation((string)node["description"], '$');
        _txt_body.text = description;
        _txt_image_body.text = description;
        
        // The image object from the previous page is destroyed before the new one is added.
        foreach (Transform trn in _go_to_add.transform)
        {
            GameObject.Destroy(trn.gameObject);
        }

        if (img != null && img.Length > 1)
        {
            // SPRITE
            GameObject s_symbol = Resources.Load("Prefabs/clean_image") as GameObject;
            Image im = s_symbol.GetComponent<Image>();
            Sprite sp = Resources.Load<Sprite>("Faq/" + img);
            if(im != null)
            {
                // The sprite is set on the loaded prefab before Instantiate, so the copy carries
                // it, sized to the sprite by SetNativeSize.
                im.sprite = sp;
                im.SetNativeSize();
            }
            s_symbol = Instantiate<GameObject>(s_symbol);
            s_symbol.transform.parent = _go_to_add.transform;
            s_symbol.transform.localScale = Vector3.one;
            s_symbol.transform.localPosition = Vector3.zero;
        }
    }

    public void ChangePage(int num)
    {
        _actual_page += num;
        // A step that lands outside 0 to Count-1 skips the redraw.
        if (_actual_page < 0 || _actual_page >= _ar_pages.Count) return;
        this.SetPage();
    }
}
