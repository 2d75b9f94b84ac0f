/*
 * Attribute that stores the integer order given to its constructor.
 */
using UnityEngine;

public class ScriptOrder : System.Attribute  
{
	public int order;
	
	public ScriptOrder(int order)
	{
		this.order = order;
	}
}
