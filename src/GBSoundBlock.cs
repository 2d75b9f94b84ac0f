/*
 * Sound action block: the id names a sound whose short name is shown, and a loop flag read from
 * the active parameter button is passed with the id to the logic component.
 */
using UnityEngine;
using UnityEngine.UI;

public class GBSoundBlock : GBActionBlock
{
    public Text _txt_name_sound;
    RobotSoundType _robot_sound_type;

     /// <summary>
     /// Stores the id without calling the base and shows the sound's short name.
     /// </summary>
     public override void SetId(int id)
    {
        _id_block = id;
        _txt_name_sound.text = SoundCollector.singleton().getShortNamebyID(id);
        _txt_name_sound.gameObject.SetActive(true);
    }

    public override void SetupLogicBlock()
    {
        LogicBlock logic = GetComponent<LogicBlock>();
        if (logic == null)
        {
            //va fatto il setup dopo l'inizializzazione del database
            //vedi la cancellazione dei blocchi
            return;
        }
        string active_params = GetActiveParam(ph_params1, gobjs_params1);
        // Looping is on when the active parameter's name contains "playsound_loop".
        bool if_loop = active_params.Contains("playsound_loop");
        logic.Setup(new object[] { _id_block, if_loop });
    }

    public override object[] GetParamsGraphicBlock()
    {
        return GetComponent<LogicBlock>().GetParamsForGraphicBlock();
    }

    /// <summary>
    /// Expects [sound id, loop flag]; shows only the buttons matching the flag, then sets up the
    /// logic.
    /// </summary>
    public override void LoadGraphicBlock(object[] vars)
    {
        _first_config_step = _parameters.Count;
        _actual_state = StateGraphicBlock.PLACED;

        SetId((int)vars[0]);

        bool if_loop = (bool)vars[1];

        ph_params1.SetActive(false);
        foreach (GameObject gobj in gobjs_params1)
        {
            if (gobj.name.Contains("playsound_loop"))
            {
                gobj.SetActive(if_loop);
            
            }
            else
            {
                gobj.SetActive(!if_loop);
            }
        }

        SetupLogicBlock();
    }

}
