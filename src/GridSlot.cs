/*
 * A grid cell that stores integer coordinates and a walkable flag, treats its first child as the
 * item it holds, and can tint itself and show a debug label.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GridSlot : MonoBehaviour,IDropHandler{
    public UnityEngine.UI.Text _text_debug;
    public Vector2 position { get; set; }
    public bool is_walkable { get; set; }

    public int X{
        // The stored floats are cast to int; Setup stores whole numbers, so the values are exact.
        get { return (int)position.x; }
    }
    public int Y{
        get { return (int)position.y; }
    }
    /// <summary>
    /// Calling Setup also resets the cell to walkable.
    /// </summary>
    public void Setup(int x,int y){
        position = new Vector2(x, y);
        is_walkable = true;
    }

    public GameObject item {
        get {
            // Only the first child counts as the item, even when there are more.
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            else {
                return null;
            }
         }
    }

    /// <summary>
    /// Drops are accepted but have no effect.
    /// </summary>
    public void OnDrop(PointerEventData eventData){
    }

    public void  setColorDebug(Color color, string str = ""){
        var image = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        image.color = color;
        if (_text_debug != null)
        {
            _text_debug.text = str;
        }
    }
}
