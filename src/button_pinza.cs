/*
 * A Button_Move whose repeating stops after a time limit.
 */
using UnityEngine;
using UnityEngine.Events;
public class Button_Pinza : Button_Move
{
    float last_security;
    public override void command()
    {
        
        // Only presses and forwarded calls reach this override; the repeats in Update call
        // base.command, so this timestamp stays at the press time.
        last_security = Time.time;
        base.command();
    }
    void Update()
    {
        if(WelnotoRobotBLE.singleton().isConnectionReady()){
            but.interactable = true;
        }else{
            but.interactable = false;
        }
        if (but != null && but.interactable==false)
        {
            return;
        }
        // Example: a press at 0 repeats at 1 and 2, and after 2.5 seconds the repeats stop.
        if(click == true && Time.time - last_security > 2.5f){
            return;
        }
        if(click == true && Time.time - last >= 1f){
            base.command();
        }
    }
}
