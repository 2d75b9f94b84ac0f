/*
 * A hold-to-repeat button. A press fires onClick once, Update fires it again every second while
 * the press lasts, and release, exit or ForcePointerUp fire onUp and reset the animation.
 * Interactability follows the robot connection state every frame, and a press is refused while the
 * button is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
public class Button_Move: MonoBehaviour,IPointerUpHandler, IPointerExitHandler, IPointerDownHandler,IPointerEnterHandler
{
    public UnityEvent onClick; // Make a new variable of a UnityEvent
    public UnityEvent onUp; // Make a new variable of a UnityEvent

    public bool debug;

    Animator anim;
    /// <summary>
    /// Time.time of the latest command call; Update compares against it to space repeats one second
    /// apart.
    /// </summary>
    public float last=0;
    public bool click=false;
    public UnityEngine.UI.Button but=null;
     void Awake()
    {
        but = gameObject.transform.GetComponent<UnityEngine.UI.Button>();
       
        anim = gameObject.transform.GetComponent<Animator>();

        
        // Starts disabled; Update enables it only once the robot connection reports ready.
        but.interactable = false;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                Debug.Log("##################### TOUCH ################### " + gameObject.name);

            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (but != null && but.interactable == false)
        {
            return;
        }
        if (click == false && anim!=null)
        {
            anim.Play("Pressed");
        }
        click = true;
        command();
    }
    public void ForcePointerUp()
    {
        // While the mouse button or any touch is still down and the mouse position is over this
        // button, the press is kept and onUp is not sent.
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            if (isPointerInButton())
            {
                Debug.Log(" --- > 2");
                return;
            }
        }
        if (click == true)
        {
            onUp.Invoke();
            if (anim != null)
            {
                anim.Play("Normal");
            }
        }
        click = false;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // A press begun before the robot's link dropped still ends here.
        if (but != null && but.interactable == false && click == false)
        {
            return;
        }
        if (click == true)
        {
            onUp.Invoke();
            if (anim != null)
            {
                anim.Play("Normal");
            }
        }
        click = false;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (but != null && but.interactable == false && click == false)
        {
            return;
        }
        // onUp fires only when a press was active, so a later up or exit after release sends no
        // second release.
        if (click == true)
        {
            if(anim !=null){
			    anim.Play("Normal");
            }
            onUp.Invoke();
        }
        click = false;
    }
    public virtual void command()
    {
        onClick.Invoke();
        last = Time.time;
    }

    //Check if there is a UI element bellow pointer (input)
    bool isPointerInButton()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raycastResults);

        // Only a hit on this exact GameObject counts; hits on its child graphics do not.
        foreach (RaycastResult _RayRes in raycastResults)
        {

            //Now check if it is our button bellow the pointer:
            if (_RayRes.gameObject == this.gameObject)
            {
                return true;
            }

        }
        return false;
    }
    void Update() {
        if(WelnotoRobotBLE.singleton().isConnectionReady()){
            but.interactable = true;
        }else{
            but.interactable = false;
        }
        if (but != null && but.interactable==false)
        {
            return;
        }
        // Example: a press at 10.0 fires at once, then at 11.0 and 12.0, because each command call
        // moves last forward.
        if(click == true && Time.time - last >= 1f){
            command();
        }
    }
}
