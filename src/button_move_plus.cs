/*
 * Sends one press and one release to a set of Button_Move buttons at once.
 */
using UnityEngine;

public class button_move_plus : MonoBehaviour
{
    public Button_Move[] bms;

    public void ClickButtonPlus()
    {
        Debug.Log("CLICK button plus "+gameObject.name);
        for (int i = 0; i < bms.Length; i++)
        {
            // Passing null works because OnPointerDown never reads the event data.
            bms[i].OnPointerDown(null);
        }
    }

    public void UpButtonPlus()
    {
        
        Debug.Log("UP button plus "+gameObject.name);
        for (int i = 0; i < bms.Length; i++)
        {
            
            // Each button keeps its press while the pointer is still held over it.
            bms[i].ForcePointerUp();
        }
    }

}
