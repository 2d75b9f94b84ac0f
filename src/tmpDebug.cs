/*
 * Debug keys: N steps through the block chain and logs each block plus any stackables after it, K
 * places a blocco copy named manual at (5, 2) on the grid, and C clears the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class tmpDebug : MonoBehaviour {
    public GameObject blocco;
    int index = 0;
    Block current;
    Vector2[] start_end = new Vector2[2];
    List<GameObject> quads = new List<GameObject>();
    
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.N)) {
            if (current == null) {
                current = GameObject.FindObjectOfType<BloccoStart>();
            }

            // Each press moves current one block along the first GetNext entry; the first press
            // starts from the BloccoStart found in the scene.
            Debug.Log(current.GetNext()[0]);

            current = current.GetNext()[0];
            if(current is IStackable) {
                var stackable = (current as IStackable).GetNextStackable();
                while (stackable != null) {
                    Debug.Log((stackable as MonoBehaviour).name);
                    stackable = stackable.GetNextStackable();
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            var g = Instantiate(blocco, BlockGrid.instance.gameObject.transform);
            g.name = "manual";
            g.GetComponent<Block>().ManualPlace(new Vector2(5f, 2f));
        }
        if (Input.GetKeyDown(KeyCode.C)) {
            BlockGrid.instance.ClearAll();
        }
    }
}
