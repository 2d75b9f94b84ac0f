// Stand-in for UnityEngine.UI.Extensions.UILineRenderer (the UI extensions package): a graphic
// holding the points of a line; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points = new Vector2[2];
    }
}
