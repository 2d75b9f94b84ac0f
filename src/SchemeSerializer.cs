/*
 * Saves the block grid as a SerializableProject and rebuilds it. SerializeProject records each
 * block and each active link, ordered by orderIdentifier; saving and loading from disk go through
 * BinaryFormatter, and loading binds types with ProjectBinder. A loaded project is rebuilt in one
 * of two ways: by a coroutine placing one item per frame, or by DeserializeNextStep placing one
 * item per call, merging blocks and links by orderIdentifier through the nb and nl cursors. The
 * static entry points use the instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleJSON;

public class SchemeSerializer : MonoBehaviour {
	private static string pathPrefab = "graphic_block/";

	public UnityEngine.UI.GraphicRaycaster gridRaycaster;

	private static SchemeSerializer instance;

	private SerializableProject prj;

	public SerializableProject SerializeProject () {
		SerializableProject realProject = new SerializableProject();
		// Sorting a copy by orderIdentifier fixes the block indexes that the links below refer to;
		// rebuilding recreates blocks in this same order.
		List<Block> blockList = new List<Block>(BlockGrid.instance.blockList);
		blockList.Sort((x, y) => x.orderIdentifier.CompareTo(y.orderIdentifier));

		foreach (Block b in blockList) {
			SerializedBlock t = new SerializedBlock();
			t.position = b.GetCurrentPosition();
			t.prefabName = b.prefabName;
            t.orderIdentifier = b.orderIdentifier;
            t.localScale = b.transform.localScale;
			t.parameters = null;

			GraphicBlock gb = b.GetComponent<GraphicBlock>();
			if (gb != null) {
				t.parameters = gb.GetParamsGraphicBlock();
			}

			realProject.blocks.Add(t);
		}


		foreach (LinkSlot ls in LinkManager.activeLinks.Keys) {
			SerializedLink l = new SerializedLink();
			l.slotIndex1 = ls.transform.GetSiblingIndex();
			l.slotParent1 = blockList.IndexOf(ls.transform.parent.gameObject.GetComponent<Block>());
			l.slotIndex2 = LinkManager.activeLinks[ls].transform.GetSiblingIndex();
			l.slotParent2 = blockList.IndexOf(LinkManager.activeLinks[ls].transform.parent.gameObject.GetComponent<Block>());
			l.orderIdentifier = ls.orderIdentifier;
			realProject.links.Add(l);
		}

		realProject.blocks.Sort(new BComparer ());
		realProject.links.Sort(new LComparer ());

		// Resetting the cursors lets a later step-by-step rebuild start from the first item.
		nb = nl = 0;
		return realProject;
	}

	public void DeserializeProject () {
		if (gridRaycaster != null) {
			// Disabling the raycaster keeps UI clicks from reaching the grid while the coroutine
			// is still placing items.
			gridRaycaster.enabled = false;
		}
		StartCoroutine (DeserializeProjectCoroutine());
	}

	private int nb = 0;
	private int nl = 0;

	private IEnumerator DeserializeProjectCoroutine () {
		

		BlockGrid.instance.ClearAll();

		foreach (SerializedBlock b in prj.blocks) {
			DeserializeBlock(b);
			yield return new WaitForEndOfFrame ();
		}

		foreach (SerializedLink l in prj.links) {
			DeserializeLink(l);
			yield return new WaitForEndOfFrame ();
		}

        // Setting the cursors to the counts marks every item as placed, so GetNextSerializedObject
        // returns null afterwards.
        nb = prj.blocks.Count;
        nl = prj.links.Count;

        int maxOrderingB = 0;
        int maxOrderingL = 0;
        // Both lists are sorted ascending, so their last entries hold the largest values. With a
        // last block at 7 and a last link at 9, globalIndex becomes 10.
        if (prj.blocks.Count > 0) {
            maxOrderingB = prj.blocks[prj.blocks.Count - 1].orderIdentifier;
        }
        if (prj.links.Count > 0) {
            maxOrderingL = prj.links[prj.links.Count - 1].orderIdentifier;
        }
        BlockGrid.globalIndex = Mathf.Max(maxOrderingB, maxOrderingL) + 1;


        if (gridRaycaster != null) {
			gridRaycaster.enabled = true;
		}

		yield break;

	}

	public void DeserializeNextStep () {
		object o = GetNextSerializedObject();

		if (o == null) {
			return;
		}

		if (o as SerializedLink != null) {
			DeserializeLink(o as SerializedLink);
		} else {
			DeserializeBlock(o as SerializedBlock);
		}


		StepDone (o);

	}
	public void StepDone (object o) {
		if (o as SerializedLink != null) {
			nl++;
		}else {
			nb++;
		}
	}

	public GameObject InstantiateBlock (SerializedBlock sb) {
		return Instantiate<GameObject> (Resources.Load <GameObject> (pathPrefab + sb.prefabName), BlockGrid.instance.transform);
	}

	private void DeserializeBlock (SerializedBlock b) {		
		Block block = Instantiate<GameObject> (Resources.Load <GameObject> (pathPrefab + b.prefabName), BlockGrid.instance.transform).GetComponent <Block>();
		block.ManualPlace(b.position);
		block.transform.localScale = b.localScale;
		block.orderIdentifier = b.orderIdentifier;


		if (b.parameters != null) {
			GraphicBlock gb = block.GetComponent<GraphicBlock>();
			gb.LoadGraphicBlock(b.parameters);
			
			
		}
	}

    private LinkSlot GetLinkSlot(int slotParent, int slotIndex) {
        // Out-of-range parent or child indexes give null instead of throwing.
        if (BlockGrid.instance.blockList.Count <= slotParent)
            return null;
        Block b = BlockGrid.instance.blockList[slotParent];
        if (b.transform.childCount <= slotIndex)
            return null;
        return b.transform.GetChild(slotIndex).GetComponent<LinkSlot>();
    }

	private void DeserializeLink (SerializedLink l) {
        // globalIndex takes the saved value before the slots are clicked. A slot whose
        // orderIdentifier is not -1 is left alone.
        BlockGrid.globalIndex = l.orderIdentifier;
        LinkSlot slot1 = GetLinkSlot(l.slotParent1, l.slotIndex1);
        if (slot1 == null || slot1.orderIdentifier != -1)
            return;

        slot1.ClickCallback(null);

        LinkSlot slot2 = GetLinkSlot(l.slotParent2, l.slotIndex2);
        if (slot2 == null || slot2.orderIdentifier != -1) {
            slot1.ClickCallback(null); //annulla selezione del primo link
            return;
        }

        slot2.ClickCallback(null); //finalizza il tutto
    }

	public LinkSlot[] GetDeserializeLinkSlots (SerializedLink l) {
		LinkSlot[] result = new LinkSlot[2];

		// There is no range check here, unlike GetLinkSlot, so indexes outside the grid throw.
		result[0] = BlockGrid.instance.blockList[l.slotParent1].transform.GetChild(l.slotIndex1).GetComponent<LinkSlot>();
		result[1] = BlockGrid.instance.blockList[l.slotParent2].transform.GetChild(l.slotIndex2).GetComponent<LinkSlot>();

		return result;
	}

	/// <summary>
	/// Picks whichever of the next block and the next link comes first by orderIdentifier. With
	/// blocks at 1, 2 and 5 and links at 3 and 4, it yields B1, B2, L3, L4, B5; on a tie the block
	/// comes first.
	/// </summary>
	public object GetNextSerializedObject () {
		if (prj == null || (nb >= prj.blocks.Count && nl >= prj.links.Count) ) {
			return null;
		}

		if (nb >= prj.blocks.Count)
			return prj.links[nl];

		if (nl >= prj.links.Count)
			return prj.blocks[nb];

		if (prj.links[nl].orderIdentifier < prj.blocks[nb].orderIdentifier)
			return prj.links[nl];
		return prj.blocks[nb];
	}


	public static void SerializePrjOnDisk (string fileName, params object[] extraData) {
		instance.prj = instance.SerializeProject ();
		instance.prj.data = extraData;
		instance.SaveOnDisk(fileName);
	}

	private void SaveOnDisk (string fileName) {
		BinaryFormatter formatter = new BinaryFormatter();
		// File.Create replaces any existing file of that name.
		FileStream stream = File.Create(fileName);
        formatter.Serialize (stream, prj);
		stream.Close();
	}	

	public static string UrlFile (string fname) {
		string url = fname;

		if (fname.StartsWith ("jar:") == false) {
			url = "file://" + fname.Replace("\\", "/");
		}

		return url;
	}

	public static bool DeserializePrjFromDisk (string fileName, bool load = true) {
		WWW fl = new WWW(UrlFile(fileName));
		// Polls until the request reports done; on an error nothing is loaded and false is
		// returned.
		while (fl.isDone == false) {}
		if (fl.error != null)
			return false;

		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new ProjectBinder();


		Stream strm = new MemoryStream(fl.bytes);
		instance.prj = (SerializableProject)bf.Deserialize(strm);
		strm.Close();


		// Fresh cursors let the project be rebuilt step by step when load is false.
		instance.nb = instance.nl = 0;		

		if (load)
			instance.DeserializeProject();

		return true;
	}

	public static object[] ExtraData () {
		return instance.prj.data;
	}

	public void CreateTutorialGuide () {		
		BlockGrid.instance.ClearAll();		
		nb = nl = 0;

		object o;

		// The first item is placed without a step entry. Each later item gets one, written from
		// its ToString just before it is placed, so a link's text can name blocks already on the
		// grid.
		o = GetNextSerializedObject();

		
		DeserializeNextStep();
		o = GetNextSerializedObject();


		string s = "{\n\t\"steps\":[\n";
		while (o != null) {
			string k = "{\n";
			k += "\t\t\"what\":\"" + o.ToString() + "\",";
			k += "\n\t\t\"tutorials\":[\n\t\t]";
			k += "\n\t},\n";

            DeserializeNextStep();
			o = GetNextSerializedObject();

			s += "\t" + k;


		}
		// Trimming strips the comma and newline after the last entry, so a final "\t},\n" ends as
		// "\t}".
		s = s.TrimEnd(',', '\n');
		s += "\n\t]\n}";


        string finalPath = Application.persistentDataPath + "/newTutorial.tut";
		using (StreamWriter outputFile = new StreamWriter(finalPath))
        {
			outputFile.Write(s);
			outputFile.Close();
		}

        int maxOrderingB = 0;
        int maxOrderingL = 0;
        if (prj.blocks.Count > 0)
            maxOrderingB = prj.blocks[prj.blocks.Count-1].orderIdentifier;
        if (prj.links.Count > 0)
            maxOrderingL = prj.links[prj.links.Count-1].orderIdentifier;

        BlockGrid.globalIndex = Mathf.Max(maxOrderingB, maxOrderingL) + 1;

    }

    public static JSONNode LoadTutorial(string fileName) {
        WWW fl = new WWW(UrlFile(fileName));
        while (fl.isDone == false) { }

        if (fl.error != null)
            return null;


        return JSON.Parse(fl.text);

    }

    void Awake () {
		instance = this;
	}


	void Update () {
		// Ctrl+T snapshots the current grid, then clears and rebuilds it step by step while
		// writing the tutorial skeleton.
		if (Input.GetKeyUp (KeyCode.T) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {
			prj = SerializeProject();
			CreateTutorialGuide();
		}
	}

	// A loaded file names the types to make: only those a saved project holds are made.
	sealed class ProjectBinder : System.Runtime.Serialization.SerializationBinder {
		static readonly System.Type[] SAVED = {
			typeof(SerializableProject), typeof(SerializedBlock), typeof(SerializedLink),
			typeof(List<SerializedBlock>), typeof(List<SerializedLink>),
			typeof(TORDAZA.SerializableVector2), typeof(TORDAZA.SerializableVector3), typeof(GB_ConditionType)
		};

		/// <summary>
		/// Only the type's full name is compared and assemblyName is ignored; any name not in the
		/// list throws.
		/// </summary>
		public override System.Type BindToType (string assemblyName, string typeName) {
			foreach (System.Type t in SAVED) {
				if (t.FullName == typeName)
					return t;
			}
			throw new System.Runtime.Serialization.SerializationException("Not a project type: " + typeName);
		}
	}
}
