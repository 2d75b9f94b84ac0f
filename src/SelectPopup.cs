/*
 * Two-choice popup. Show sets the localized, upper-cased title and the action callback, then moves
 * the two given objects into the _sel_a and _sel_b slots. Closing destroys whatever sits in those
 * slots before the base close logic runs.
 */
using UnityEngine;
using System;

public class SelectPopup : SimplePopup
{
    public Transform _sel_a;
    public Transform _sel_b;

    public void Show(string title, GameObject go_a, GameObject go_b, System.Action<RESPONSE_POPUP> cp)
    {
        this._action_response = cp;
        this._txt_title.text = Localization.getTranslation(title, '$').ToUpper();

        SetPanel(go_a, _sel_a);
        SetPanel(go_b, _sel_b);
    }

    private void SetPanel(GameObject go, Transform sel)
    {
        if (go == null || sel == null)
        {
            return;
        }
        // A null object or slot is skipped, so either side can stay empty.
        go.transform.parent = sel;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }

    public void SelectionInPopup(int n_response)
    {
        // Any answer other than NO closes at once without the close animation; NO plays the
        // animation first.
        RESPONSE_POPUP rp = (RESPONSE_POPUP)n_response;
        this._last_rp = rp;

        if (rp != RESPONSE_POPUP.NO)
        {
            this.ClosedPopUp();
            return;
        }

        this._anim.SetTrigger("close");
    }

    void CleanGameObject(Transform trn)
    {
        if (trn != null)
        {
            foreach (Transform trn_child in trn)
            {
                Destroy(trn_child.gameObject);
            }
        }
    }

    public override void ClosedPopUp()
    {
        CleanGameObject(_sel_a);
        CleanGameObject(_sel_b);
        base.ClosedPopUp();
    }
}
