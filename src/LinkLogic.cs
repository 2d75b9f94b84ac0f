/*
 * Hands control straight to next the first time it is evaluated.
 */
using UnityEngine;


public class LinkLogic : LogicBlock {
	public override void Evaluate()
	{
		onValidEvaluation(next);
	}
}
