/*
 * Ten-second countdown overlay reached through the static s_current: StartCD restarts the timer
 * and shows it, the label counts whole seconds down, and a "close" trigger fires when the timer
 * reports done.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUI_countdown : MonoBehaviour
{

    public static GUI_countdown s_current;

    public Animator _anim;
    public Text _tx_num;
    Timer timer_total;

    // Use this for initialization
    void Awake()
    {
        s_current = this;

        // Hiding also keeps Update from running before ActiveCountDown creates the timer.
        EndCloseAnim();

    }

    public static void StartCD()
    {
        s_current.ActiveCountDown();
    }

    public static void StopCD()
    {
        s_current.EndCloseAnim();
    }


    public void ActiveCountDown()
    {

        if (timer_total == null)
        {
            timer_total = new Timer();
        }

        timer_total.Start(10f, Timer.Type.NORMAL);
        gameObject.SetActive(true);
    }

    public void EndCloseAnim()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (timer_total.Update())
        {
            _anim.SetTrigger("close");
        }

        // E.g. progress 0.35 shows 10 - 3 = 7.
        if (timer_total.running && _tx_num != null)
        {
            // The whole seconds left, from 10 down to 1.
            _tx_num.text = "" + (10 - (int)(timer_total.progress * 10));
        }
    }

}
