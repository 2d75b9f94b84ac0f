/*
 * Base for runtime logic blocks. Each block holds next, the block control passes to, and brother,
 * the next block stacked under the same main block; Evaluate, OnExitBlock and StartSimulation walk
 * the brother chain. CreateLogicFromBlock builds these links from the graphic Block. Subclasses
 * report success through the onValidEvaluation callback that the manager or a parent block
 * assigns.
 */
using System.Collections.Generic;
using UnityEngine;


public class LogicBlock : MonoBehaviour {

	public delegate void OnValidEvaluation (LogicBlock n);

	protected LogicBlock next;

	protected LogicBlock brother;

	public OnValidEvaluation onValidEvaluation;


	public bool IsActive () {
		return false;
	}

	public bool IsSelected () {
		return false;
	}

	public bool IsRunning () {
		return false;
	}


	public virtual void PostEvaluate () {}

	public virtual void Evaluate() {
		if (brother != null) {
			brother.Evaluate();
		}	
	}
		

	public virtual void CreateLogicFromBlock (Block block) {
		Block[] nextBlocks = block.GetNext();
		next = null;
		if (nextBlocks.Length > 0) {
			Block decoratorNext = nextBlocks[0];
			if (decoratorNext != null) {
				next = nextBlocks[0].GetComponent<LogicBlock>();
			}
		}
		

		// For a main block, each stacked block becomes the next brother and is tied to this main,
		// and a stacked block's next is moved onto the main. With A as main over B and C, where C
		// links to D, A.next becomes D and C.next becomes null.
		BloccoVerde t = block as BloccoVerde;
		if (t != null && t.isMain == true) {
			IStackable stackableNext = t.GetNextStackable();
			LogicBlock lbn = this;
			while(stackableNext != null){
				lbn.brother = (stackableNext as Block).GetComponent<LogicBlock>();
				lbn = lbn.brother;
				stackableNext.AssignMain(t);
				if (lbn != this)
					if (lbn.next != null) {
						next = lbn.next;
						lbn.next = null;
					}

				stackableNext = stackableNext.GetNextStackable ();

			}
		}
	}

	public LogicBlock[] LogicBlockInChildren() {
		List<LogicBlock> l = 
			new List<LogicBlock>();

		// Only direct children are visited, in sibling order.
		foreach (Transform t in transform) {
			LogicBlock lb = t.GetComponent<LogicBlock>();
			if (lb != null) {
				l.Add(lb);
			}
		}
		return l.ToArray();
	}

	public virtual void Setup(params object[] vars) {}

	public virtual object[] GetParamsForGraphicBlock () {
		return null;
	}

	public virtual void OnExitBlock() {
		if (brother != null) {
			brother.OnExitBlock();
		}
	}

	public virtual void StartSimulation() {
		if (brother != null) {
			brother.StartSimulation();
		}
	}

	public virtual void StopSimulation() {
		OnExitBlock();
	}

	public LogicBlock nextBlock {
		get {
			return next;
		}

		set {
			next = value;
		}
	}

	public LogicBlock brotherBlock {
		get {
			return brother;
		}

		set {
			brother = value;
		}
	}

	public override string ToString () {
		return GetType().ToString();
	}
		

	public void SwitchOnBlock (bool on = true) {
		Block b = transform.GetComponent<Block>();
		if (b != null) {
			if (on)
				b.Activate();
			else
				b.Deactivate();
		}
	}
}
