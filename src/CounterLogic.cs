/*
 * Counts Evaluate calls and hands control to next on every (cicles + 1)th call, then starts over.
 */
using UnityEngine;


public class CounterLogic : LogicBlock {

	private int cicles;
	private int counter;

	public override void Evaluate()
	{
		counter++;
		// With cicles = 3, calls one to three leave counter at 1, 2 and 3; the fourth makes it 4 >
		// 3, fires and resets to 0.
		if (counter > cicles) {
			onValidEvaluation(next);
			counter = 0;
		}
	}

	public override void StartSimulation () 
	{
		base.StartSimulation();
		counter = 0;
	}

	public override void OnExitBlock() 
	{
		base.OnExitBlock();
	}

	public override void Setup (object[] vars) {
		counter = 0;
        cicles = (int)vars[0];
	}

	public override object[] GetParamsForGraphicBlock () {
		object[] profile = new object[] {
			cicles
		};

		return profile;
	}

	public override string ToString () {
		return base.ToString () + " - cicles: " + cicles.ToString() + " - counter: " + counter.ToString();
	}
}
