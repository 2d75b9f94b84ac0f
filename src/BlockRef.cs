/*
 * Spawns a Block_A prefab from Resources under the given parent and moves that parent's own parent
 * onto this object's position.
 */
using UnityEngine;

public class BlockRef : MonoBehaviour 
{
	public void SelectObject(Transform p_parent)
	{
		Debug.Log("SelectObject");
		GameObject go = Instantiate(Resources.Load("Block_A", typeof(GameObject))) as GameObject;
		p_parent.parent.position = transform.position;
		go.transform.SetParent(p_parent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}
}
