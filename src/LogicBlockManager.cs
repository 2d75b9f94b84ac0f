/*
 * Runs a scheme of logic blocks one active block at a time from Unity's Update. Setup points every
 * block's onValidEvaluation at ValidEvaluation, so a block hands over control by calling back with
 * its successor; a null successor ends the scheme. StartScheme enables the component, so Update
 * starts running, and starts each block; StopScheme stops the blocks and disables it again. All
 * static calls use the manager set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LogicBlockManager : MonoBehaviour {

	public delegate void OnSchemeFinishedEventDelegate();

	public static OnSchemeFinishedEventDelegate onSchemeFinishedEventDelegate;

    private static LogicBlockManager manager;

	private LogicBlock first;

	private LogicBlock active;

	private List<LogicBlock> blocks;

	private List<LogicBlock> postEvaluate = new List<LogicBlock> ();

	private bool audioPlay;

	private void Awake () {
		manager = this;
		this.enabled = false;
	}

	private void SwitchOnBlock (bool on = true) {
		LogicBlock candidate = active;

		if (candidate == null) {
			return;
		}

		// The active block's successor is toggled as well, then the active block and every brother
		// below it.
		if (candidate.nextBlock != null) {
			candidate.nextBlock.SwitchOnBlock (on);
		}

		do {
			candidate.SwitchOnBlock (on);
			candidate = candidate.brotherBlock;
		} while (candidate != null);
	}
	
	/// <summary>
	/// The old block exits and is switched off before active moves, so the Activate/Deactivate
	/// state follows control.
	/// </summary>
	private void ValidEvaluation (LogicBlock next) {
		active.OnExitBlock ();
		SwitchOnBlock (false);
		active = next;
		SwitchOnBlock (true);

		// A null successor means the scheme has run out: listeners are told, the scheme stops, and
		// a sound is sent if the tutorial activity has ended.
		if (active == null) {
			if (onSchemeFinishedEventDelegate != null)
				onSchemeFinishedEventDelegate ();

			StopScheme ();

			if (TutorialManager.isActivityEnded) {
				RobotControllerBLE.PlaySound (18, false);
			}
		}else {			
			if (audioPlay) {
				StopAudio ();
			}
		}
	}

	public static void AddToPostEvaluate (LogicBlock lb) {
		manager.postEvaluate.Add (lb);
		manager.audioPlay = true;
	}	


	private void Update () {
		if (active != null) {
			active.Evaluate();

			// Blocks queued through AddToPostEvaluate during this frame's evaluation get
			// PostEvaluate once, then the queue is emptied.
			foreach (LogicBlock lb in postEvaluate) {
				lb.PostEvaluate ();
			}
			postEvaluate.Clear ();
		}
	}


	/*
	 * The scheme is an array of logic blocks that together are a complete project
	 * ready to execute or simulate by... simulating them
	 */
	public static void Setup(List<LogicBlock> scheme, LogicBlock first) {
		manager.blocks = scheme;

		foreach (LogicBlock lb in manager.blocks) {

			Block block = lb.GetComponent<Block>();

			// A next that points at a stacked, non-main BloccoVerde is redirected to its main's
			// LogicBlock, because brother chains start at the main block.
			if (block != null && lb.nextBlock != null ) {
				BloccoVerde bv = lb.nextBlock.GetComponent<BloccoVerde>();
				if (bv != null && !bv.isMain) {
					Block realMain = (Block)bv.GetMain();
					if (realMain != null)
						lb.nextBlock = realMain.GetComponent<LogicBlock>();
				}
			}

			lb.onValidEvaluation = new LogicBlock.OnValidEvaluation (manager.ValidEvaluation);
		}
		manager.first = first;
	}


	public static void StartScheme (LogicBlock first = null) {
		if (manager.blocks == null) {
			return;
		}

		if (first != null) {
			manager.first = first;
		}

		RobotControllerBLE.StartScheme();

		manager.active = manager.first;
		manager.enabled = true;

		foreach (LogicBlock lb in manager.blocks) {
			if (lb != null) {
				lb.StartSimulation ();
			}
		}


		manager.postEvaluate.Clear ();
	}
		
	public static void StopScheme () {
		manager.SwitchOnBlock (false);
		// Blocks are switched off even when no scheme is running; the stop calls run only while
		// one is.
		if (manager.blocks == null || manager.enabled == false) {
			return;
		}

		foreach (LogicBlock lb in manager.blocks) {
			lb.StopSimulation ();
		}

		manager.enabled = false;
		manager.postEvaluate.Clear ();      

        StopAudio();
	}

    public static void StopAudio() {
        manager.audioPlay = false;
        manager.StartCoroutine(manager.NeedToStopAudio());
    }

    private IEnumerator NeedToStopAudio() {
        // The sound call is made at the end of the frame, after that frame's evaluation and
        // post-evaluation.
        yield return new WaitForEndOfFrame();
        RobotControllerBLE.PlaySound(-1, false);
    }

}
