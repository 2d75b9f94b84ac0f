/*
 * Lays out an icon and a label side by side, centred on this object, once at start. The layout
 * uses a fixed 20-unit gap and narrows the label when icon, gap and text would be wider than the
 * limit.
 */
using UnityEngine;
using UnityEngine.UI;
public class AutoCenterButtonInfo : MonoBehaviour
{
    public RectTransform limit;
    [Space(10)]
    public Image img;
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        float dimx = img.preferredWidth + 20 + text.preferredWidth;
        Vector2 p_sizeTxt = new Vector2(text.preferredWidth, text.rectTransform.sizeDelta.y);
        if(dimx > limit.sizeDelta.x)
        {
            // Example: limit 200, icon 40 and text 180 give dimx 240, which is over 200, so the
            // label shrinks to 140 and the row spans exactly 200.
            p_sizeTxt.x = limit.sizeDelta.x - 20 - img.preferredWidth;
            dimx = limit.sizeDelta.x;
        }
        float x = -dimx/2;
        img.rectTransform.anchoredPosition = new Vector2(x + img.preferredWidth / 2,0);
        x += img.preferredWidth + 20;
        text.rectTransform.anchoredPosition = new Vector2(x + p_sizeTxt.x / 2, 0);

        text.rectTransform.sizeDelta = p_sizeTxt;
    }

}
