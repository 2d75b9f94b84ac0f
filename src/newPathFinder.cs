/*
 * MonoBehaviour with empty Start and Update bodies; it performs no work.
 */
using UnityEngine;

public class newPathFinder : MonoBehaviour 
{
	#region -- life cicle -- 
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	#endregion
}
