/*
 * Builds a graph of logic-block components on this GameObject, links them through nextBlock and
 * brotherBlock, and registers them with LogicBlockManager together with a starting block. Start
 * builds only the InitLogic2 graph. StartScheme and StopScheme hand control to the manager, and
 * Update stops the scheme when the BLE connection drops.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class testlogic : MonoBehaviour
{
	public Image connection;

	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		WelnotoRobotBLE.singleton ().initialize (WelnotoRobotBLE.DEVICE_NAME);

		// InitLogic is public but not called from this class.
		InitLogic2 ();
		connection.gameObject.SetActive (false);
	}

	public void InitLogic()
	{
		// Chain: mb0 with brother mb1, a condition on a TimerLogic set to 4, mb2, a condition on
		// IR 0, mb3, a condition on IR 1, then d0, set up with the touch block and the branches l
		// and snd1. snd1 leads through a timer set to 3 to l, which links back to mb0.
		MotorLogic mb0 = gameObject.AddComponent<MotorLogic> ();
		mb0.Setup (0, 1f);

		MotorLogic mb1 = gameObject.AddComponent<MotorLogic> ();
		mb1.Setup (1, 1f);

		mb0.brotherBlock = mb1;


		ConditionLogic c0 = gameObject.AddComponent<ConditionLogic> ();
		TimerLogic t = gameObject.AddComponent<TimerLogic> ();
		t.Setup (4f);
		c0.Setup (t);

		mb0.nextBlock = c0;

		MotorLogic mb2 = gameObject.AddComponent<MotorLogic> ();
		mb2.Setup (1, 0f);

		c0.nextBlock = mb2;

		ConditionLogic c1 = gameObject.AddComponent<ConditionLogic> ();
		IRLogic ir0 = gameObject.AddComponent<IRLogic> ();
		ir0.Setup (0, true);
		c1.Setup (ir0);

		mb2.nextBlock = c1;

		MotorLogic mb3 = gameObject.AddComponent<MotorLogic> ();
		mb3.Setup (0, 0f);

		c1.nextBlock = mb3;

		ConditionLogic c2 = gameObject.AddComponent<ConditionLogic> ();
		IRLogic ir1 = gameObject.AddComponent<IRLogic> ();
		ir1.Setup (1, true);
		c2.Setup (ir1);

		mb3.nextBlock = c2;

		DiverterLogic d0 = gameObject.AddComponent<DiverterLogic> ();

		LinkLogic l = gameObject.AddComponent<LinkLogic> ();
		l.nextBlock = mb0;

		SoundLogic snd1 = gameObject.AddComponent<SoundLogic> ();
		snd1.Setup (1, false);

		ConditionLogic c4 = gameObject.AddComponent<ConditionLogic> ();
		TimerLogic t1 = gameObject.AddComponent<TimerLogic> ();
		t1.Setup (3f);
		c4.Setup (t1);

		snd1.nextBlock = c4;
		c4.nextBlock = l;


		TouchLogic touch = gameObject.AddComponent<TouchLogic> ();
		touch.Setup (true);

		d0.Setup (touch, l, snd1);



		c2.nextBlock = d0;

		List<LogicBlock> blocks = new List<LogicBlock> ();
		blocks.Add (mb0);
		blocks.Add (mb1);
		blocks.Add (c0);
		blocks.Add (mb2);
		blocks.Add (mb3);
		blocks.Add (c1);
		blocks.Add (c2);
		blocks.Add (d0);
		blocks.Add (l);
		blocks.Add (snd1);
		blocks.Add (c4);

		LogicBlockManager.Setup (blocks, mb0);

		RobotControllerBLE.RealtimeMode (false);
	}

	public void InitLogic2()
	{
		// Chain: LineFollowingLogic, a timer set to 4, TurnLogic at -1, a timer set to 6,
		// MoveLogic at 1 with TurnLogic at 1 as its brother, a timer set to 4, then MoveLogic at
		// 0, with no link back.
		LineFollowingLogic mb0 = gameObject.AddComponent<LineFollowingLogic> ();

		ConditionLogic c0 = gameObject.AddComponent<ConditionLogic> ();
		TimerLogic t = gameObject.AddComponent<TimerLogic> ();
		t.Setup (4f);
		c0.Setup (t);

		mb0.nextBlock = c0;

		TurnLogic turn0 = gameObject.AddComponent<TurnLogic> ();
		turn0.Setup (-1f);

		c0.nextBlock = turn0;

		ConditionLogic c1 = gameObject.AddComponent<ConditionLogic> ();
		TimerLogic t1 = gameObject.AddComponent<TimerLogic> ();
		t1.Setup (6f);
		c1.Setup (t1);

		turn0.nextBlock = c1;

		MoveLogic move0 = gameObject.AddComponent<MoveLogic> ();
		move0.Setup (1f);
		TurnLogic turn1 = gameObject.AddComponent<TurnLogic> ();
		turn1.Setup (1f);
		move0.brotherBlock = turn1;

		c1.nextBlock = move0;

		ConditionLogic c2 = gameObject.AddComponent<ConditionLogic> ();
		TimerLogic t0 = gameObject.AddComponent<TimerLogic> ();
		t0.Setup (4f);
		c2.Setup (t0);

		move0.nextBlock = c2;

		MoveLogic move1 = gameObject.AddComponent<MoveLogic> ();
		move1.Setup (0f);

		c2.nextBlock = move1;

		List<LogicBlock> blocks = new List<LogicBlock> ();
		blocks.Add (mb0);
		blocks.Add (c0);
		blocks.Add (turn0);
		blocks.Add (c1);
		blocks.Add (move0);
		blocks.Add (turn1);
		blocks.Add (c2);
		blocks.Add (move1);

		LogicBlockManager.Setup (blocks, mb0);

		RobotControllerBLE.RealtimeMode (false);
	}

	public void StartScheme() {
		LogicBlockManager.StartScheme (null);
	}

	public void StopScheme() {
		LogicBlockManager.StopScheme ();
	}

	void Update()
	{
		bool connectionReady = WelnotoRobotBLE.singleton ().isConnectionReady ();
		// The indicator is active only if the connection was ready last frame, so StopScheme runs
		// once on the drop from ready to not ready, not every frame while disconnected.
		if (connection.isActiveAndEnabled && !connectionReady)
		{
			this.StopScheme ();
		}
		connection.gameObject.SetActive (connectionReady);

	}
}
