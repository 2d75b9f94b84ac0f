/*
 * Lazily loads sound sources from the SetupData/sound_collector JSON resource, translating each
 * name and short name, and answers lookups by id. getSSbyID triggers the load when the list does
 * not exist yet. getArrayActiveId and GetAllSoundSorecs read the list as it is, so Initialize or a
 * lookup must run before them.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

[System.Serializable]
public class SoundSource
{
    public int id = -1;
    public string name = string.Empty;
    public string short_name = string.Empty;
    public bool Active = false;
}

public class SoundCollector
{
    /// <summary>
    /// colleziona le sound recorded
    /// </summary>
    
    //singleton instance
    private static SoundCollector s_instance = new SoundCollector();

    public static SoundCollector singleton()
    {
        return s_instance;
    }
    //end singleton

	List<SoundSource> _ar_sounds ;
	
	void Start () {
	}


    public void Initialize()
    {
        if (_ar_sounds == null)
        {
            _ar_sounds = new List<SoundSource>();

        }

        // When the list already has entries, repeat calls do nothing. A file with no entries is
        // re-read on every call.
        if (_ar_sounds.Count > 0) return;
               
		Debug.Log ("--- setup SOUND COLLECTOR");

        string str = LoadResourceTextfile("sound_collector");
        
        JSONNode node_file = JSONNode.Parse(str);
        JSONArray ar_sounds = node_file["sounds"].AsArray;

        for (int i = 0; i < ar_sounds.Count; ++i)
        {

            SoundSource sr = new SoundSource();

            JSONNode _node = ar_sounds[i];

            sr.id = _node["id"].AsInt;
            sr.name = Localization.getTranslation(_node["name"], '$');
			sr.short_name = Localization.getTranslation(_node["short_name"], '$');
            sr.Active = _node["Active"].AsBool;

            _ar_sounds.Add(sr);     
        }

        Debug.Log ("--- str :: " + str);
    }

    /// <summary>
    /// Load the json resource
    /// </summary>
    public static string LoadResourceTextfile(string path)
    {
        // Strips any .json extension, because Resources.Load takes paths without one. For example,
        // "sound_collector.json" becomes "SetupData/sound_collector".
        string fullpath = "SetupData/" + path.Replace(".json", string.Empty);
        TextAsset targetFile = Resources.Load<TextAsset>(fullpath);
        return targetFile.text;
    }


	public string getShortNamebyID( int p_id ) {
		SoundSource sr = getSSbyID(p_id);
		// Inactive ids and unknown ids both yield an empty string.
		if (sr != null && sr.Active)
			return sr.short_name;
		
		return string.Empty;
	}

    public string getNamebyID( int p_id ){
        SoundSource sr = getSSbyID(p_id);
        if (sr != null && sr.Active)
            return sr.name;

        return string.Empty;
    }

    public SoundSource getSSbyID(int p_id)
    {
        //if i didn't set, setup data now
        if (_ar_sounds == null)
        {
            Initialize();
        }

        foreach (SoundSource sr in _ar_sounds)
        {
            // When ids repeat, the first match wins.
            if (p_id == sr.id)
            {
                return sr;
            }
        }

        return null;
    }

    public List<int> getArrayActiveId()
    {
        List<int> _ar = new List<int>();
        foreach (SoundSource sr in _ar_sounds)
        {
            if (sr.Active)
            {
                _ar.Add(sr.id);
            }
        }

        return _ar;
    }

    public List<SoundSource> GetAllSoundSorecs()
    {
        return _ar_sounds;
    }
}
