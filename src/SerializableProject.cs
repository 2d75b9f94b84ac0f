/*
 * Holds the data that SchemeSerializer writes with BinaryFormatter: one entry per block and per
 * link, plus free extra data. Each entry's orderIdentifier fixes the rebuild order, and the two
 * comparers sort entries ascending by it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TORDAZA;

[System.Serializable]
public class SerializedBlock {
	public SerializableVector2 position;
	public SerializableVector3 localScale;
	public string prefabName;
	public int orderIdentifier;

	/// <summary>
	/// Filled from GraphicBlock.GetParamsGraphicBlock and handed back to LoadGraphicBlock; null
	/// when the block has no GraphicBlock.
	/// </summary>
	public object[] parameters;

	public override string ToString () {
		return "BLOCK " + prefabName;
	}
}

[System.Serializable]
public class SerializedLink {
	public int slotIndex1;
	/// <summary>
	/// Parents are indexes into the block list sorted by orderIdentifier; slot indexes are the
	/// slot's sibling index under that block.
	/// </summary>
	public int slotParent1;
	public int slotIndex2;
	public int slotParent2;
	public int orderIdentifier;

	public override string ToString () {
		// Reads the live grid, so both blocks must already be placed.
		return "LINK from " + BlockGrid.instance.blockList[slotParent1].prefabName +  " to " + BlockGrid.instance.blockList[slotParent2].prefabName;
	}
}

[System.Serializable]
public class SerializableProject {
	public List<SerializedBlock> blocks = new List<SerializedBlock>();
	public List<SerializedLink> links = new List<SerializedLink>();

	public object[] data;
}

public class LComparer : IComparer<SerializedLink> {
	public int Compare(SerializedLink x, SerializedLink y) {
		if (x.orderIdentifier < y.orderIdentifier) {
			return -1;
		} else if (x.orderIdentifier > y.orderIdentifier) {
			return 1;
		}
		// Equal values compare as 0, and List.Sort is not stable, so entries sharing a value may
		// swap.
		return 0;
	}
}

public class BComparer : IComparer<SerializedBlock> {
	public int Compare(SerializedBlock x, SerializedBlock y) {
		if (x.orderIdentifier < y.orderIdentifier) {
			return -1;
		} else if (x.orderIdentifier > y.orderIdentifier) {
			return 1;
		}
		return 0;
	}
}
