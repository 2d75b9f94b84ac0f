/*
 * Loads FAQ pages from a JSON file in streaming assets at Start and serves the array that matches
 * the current game state. The key is the lower-cased status, and for the main menu the lower-cased
 * panel is added after '#'. A missing robot or key falls back to the main_menu#build pages. Under
 * the make_free key, entries whose id is not among the current robot's blocks are removed.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
public class FaqManager : MonoBehaviour
{
    /// <summary>
    /// The instance that last ran Awake; the static ShowFaq goes through it.
    /// </summary>
    private static FaqManager s_current;
    private JSONNode root_faqs;
    private JSONArray ar_pages;

    void Awake()
    {
        s_current = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
        Debug.Log("Start Faq");
        root_faqs = SchemeSerializer.LoadTutorial(Application.streamingAssetsPath +"/Faq/base.json");
        if (root_faqs==null)
        {
            Debug.Log("FAQ JSON INESISTENTE");
        }
    }

    public static JSONArray ShowFaq()
    {
        return s_current.ShowActualFaq();
    }
    public JSONArray ShowActualFaq()
    {
        JSONArray arr_popups = GetActualPopUps();
        if (arr_popups == null)
        {
            Debug.Log("arr_popups not found");
            // Fallback used when there is no robot, or when the key is absent or not an array.
            arr_popups = (JSONArray)root_faqs["main_menu#build"];
        }
        Debug.Log(":: "+arr_popups.Count +" "+(string) arr_popups[0]["title"]);
        return arr_popups;
    }

    JSONArray GetActualPopUps()
    {
        if (PlayerRobot.s_current == null)
        {
            return null;
        }
        // Example: status MAIN_MENU and panel Build give the key "main_menu#build".
        string k = PlayerRobot.last_active_status_game.ToString().ToLower();
        if (k == "main_menu")
        {
            k = k + "#" + PlayerRobot.last_active_main_panel.ToString().ToLower();
        }
        Debug.Log("GetActualPopUps "+k);
        JSONArray arr_k = root_faqs[k] as JSONArray;
        if(k == "make_free")
        {
            arr_k = CleanForActualRobot(arr_k);
        }
        return arr_k;
    }

    JSONArray CleanForActualRobot(JSONArray p_ar)
    {
        string[] blocksRobot = PlayerRobot.GetBlocksByID(GUI_Crea.ROBOT);
        List<int> ns_deletes = new List<int>();
        if (blocksRobot != null)
        {
            for (int i = 0; i < p_ar.Count; i++)
            {
                JSONNode p_node = p_ar[i];
                string p_id = (string)p_node["id"];
                // Entries without an id, or with an id of at most one character, are always kept;
                // longer ids are kept only if the robot's block list contains them.
                if (p_id != null && p_id.Length > 1)
                {
                    bool p_inrange = false;
                    for (int j = 0; j < blocksRobot.Length; j++)
                    {
                        if (blocksRobot[j] == p_id)
                        {
                            p_inrange = true;
                            break;
                        }
                    }
                    if (!p_inrange)
                    {
                        ns_deletes.Add(i);
                    }
                }
            }
        }
        // Removals produce a filtered copy held in the ar_pages field; with nothing removed,
        // including when the robot has no block list, the input array is returned.
        if(ns_deletes.Count > 0)
        {
            CloneJsonArray(p_ar, ns_deletes);
            return ar_pages;
        }
        return p_ar;
    }

    /// <summary>
    /// Rebuilds ar_pages from scratch, adding every element of ar whose index is not listed in
    /// n_deletes.
    /// </summary>
    void CloneJsonArray(JSONArray ar, List<int> n_deletes)
    {
        ar_pages = new JSONArray();
        for (int i = 0; i < ar.Count; i++)
        {
            bool si = false;
            foreach (int n in n_deletes)
            {
                if(n == i)
                {
                    si = true;
                }
            }
            if (si)
                continue;
            ar_pages.Add(ar[i]);
        }
    }


}
