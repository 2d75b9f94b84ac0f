/*
 * Pulses a tutorial highlight in a loop, restarting the timer whenever it reports done; its
 * progress fades the glow colour's alpha to zero and scales the rect by GlowCurve.
 */
using UnityEngine;

public class TutorialGlow : MonoBehaviour {
    public Vector2 sizeGlow;
    public Vector2 positionGlow;

    public Timer timerGlow = new Timer();

    private void Update() {
        if (timerGlow.Update()) {
            timerGlow.Start(timerGlow.duration);
        }
        var c = TutorialManager.GlowColor;
        var newColor = new Color(c.r, c.g, c.b);
        newColor.a = Mathf.Lerp(c.a, 0f, timerGlow.progress);

        var mask = this.gameObject.GetComponent<IMaskedImages>();
        var maskedMaterial = mask.GetModifiedMaterialByMask();
        maskedMaterial.SetColor("_Color", newColor);

        var r = this.gameObject.GetComponent<RectTransform>();
        var curve = TutorialManager.GlowCurve.Evaluate(timerGlow.progress);
        var w = sizeGlow.x*(curve-1f);
        var h = sizeGlow.y*(curve-1f);
        // Size becomes sizeGlow times the curve, and this offset keeps the centre fixed for any
        // pivot: pivot (0, 0), sizeGlow (100, 50) and curve 1.2 give 120 by 60, moved by (-10,
        // -5).
        var p = new Vector2((r.pivot.x - 0.5f) * w, (r.pivot.y - 0.5f) * h);
        
        r.anchoredPosition = positionGlow + p;
        r.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeGlow.x  + w);
        r.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeGlow.y + h);
    }
}
