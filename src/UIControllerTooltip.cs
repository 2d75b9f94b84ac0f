/*
 * On start, makes the two IR buttons and the pression button clickable according to the selected
 * robot description's flags; with no description they stay as set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControllerTooltip : UIButtomTooltip {

    public Button _ir1, _ir2, _pression;
    
    private void Start()
    {
        RobotDescription robotDescr = PlayerRobot.selected_robot_decription;
        if (robotDescr == null)
            return;

        _ir1.interactable = robotDescr._ir_0;
        _ir2.interactable = robotDescr._ir_1;
        _pression.interactable = robotDescr._pression;
    }
}
