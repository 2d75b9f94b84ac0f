/*
 * Save and load dialog for project files with the .lab extension, kept in build_section under
 * Unity's persistent data path. OpenSave and OpenLoad set the input field and buttons for their
 * mode, then rescan the folder and build one SaveLine row per file. A row's select callback copies
 * its name into the field; its delete callback asks for confirmation first. CallLoadGame and
 * CallSaveGame read the name from the field. Saving over an existing name asks before overwriting,
 * and the list is rescanned after each save or delete.
 */
using System.IO;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class LoadPopup : SimplePopup
{
    public GameObject _cnt;

    public GameObject _btn_load;
    public GameObject _btn_save;
    public InputField _if_name_file;

    RectTransform _rt_content;

    public static LoadPopup s_current;
    FileInfo[] _info_save_files;
    FileInfo _file_info_selected;

    Animator _anim_popup;

    private void Awake()
    {
        // The content rect is cached for every rebuild, and the popup starts hidden until an open
        // method activates it.
        _rt_content = _cnt.transform.GetComponent<RectTransform>();
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenSave()
    {
        _if_name_file.placeholder.GetComponent<Text>().text = Localization.getTranslation("$089$Inserisci il nome del file ...", '$');
        // Only save mode lets the user type; in load mode SelectLine fills the field.
        _if_name_file.enabled = true;
        SetupButton(false);
        CheckAllSaveFile();
    }

    public void OpenLoad()
    {
        _if_name_file.placeholder.GetComponent<Text>().text = Localization.getTranslation("$087$Seleziona il file che vuoi caricare ...", '$');
        _if_name_file.enabled = false;
        SetupButton(true);
        CheckAllSaveFile();
    }

    public void SetupButton(bool load)
    {
        // SetupButton also makes the popup visible, which both open methods rely on before
        // rescanning.
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        _btn_load.SetActive(load);
        _btn_save.SetActive(!load);
    }

    void CheckAllSaveFile()
    {
        // A rescan clears the typed name and the selection, since the row indexes they refer to
        // are rebuilt.
        _if_name_file.text = string.Empty;
        _file_info_selected = null;

        string path = Application.persistentDataPath + "/build_section/";

        if(!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        DirectoryInfo dir_info = new DirectoryInfo(path);
        // Only files matching *.lab are listed.
        _info_save_files = dir_info.GetFiles("*.lab");
        UpdateAllFile();
    }

    void UpdateAllFile()
    {
        foreach (Transform a in _cnt.transform)
        {
            Destroy(a.gameObject);
        }

        // The content height first uses a fixed 116 per row, so 5 files give 580. Each row then
        // takes its own prefab height for placement.
        float curr_h = 116;
        float this_h = _info_save_files.Length * curr_h;
        Vector2 v2 = new Vector2(_rt_content.sizeDelta.x, this_h);
        _cnt.transform.localPosition = Vector3.zero;
        _cnt.transform.GetComponent<RectTransform>().sizeDelta = v2;

        for (int i = 0; i < _info_save_files.Length; ++i)
        {
            GameObject go_line = Instantiate(Resources.Load("Prefabs/single_save_line", typeof(GameObject))) as GameObject;
            go_line.transform.parent = this._cnt.transform;
            go_line.transform.localScale = Vector3.one;
            curr_h = go_line.transform.GetComponent<RectTransform>().sizeDelta.y;
            go_line.transform.localPosition = new Vector3(0, -curr_h * i, 0);

            RectTransform rt = go_line.GetComponent<RectTransform>();
            // Rows anchor to the top edge and stretch horizontally. Row i spans -h(i+1) to -h·i,
            // so with h = 116 row 2 runs from -348 to -232.
            rt.anchorMin = new Vector2(0.0f, 1f);
            rt.anchorMax = new Vector2(1f, 1f);
            Vector2 v = new Vector2(0, -curr_h * i - curr_h);
            rt.offsetMin = v;
            v = new Vector2(0, v.y + curr_h);
            rt.offsetMax = v;

            // The row gets index i, which SelectLine and DeleteFile use to index _info_save_files.
            go_line.transform.GetComponent<SaveLine>().SetupLine(_info_save_files[i].Name, i,this.SelectLine,this.DeleteFile);
        }

        var final_h = this._cnt.transform.GetComponent<RectTransform>().sizeDelta.y;
        // The content is then shifted down by its own height.
        this._cnt.transform.localPosition = new Vector3(0, - final_h, 0);
    }

    public void SelectLine(int n_line)
    {
        // The selection is kept as a FileInfo for later use, and the field shows the bare name.
        // CallLoadGame adds .lab back.
        _file_info_selected = _info_save_files[n_line];
        string n = _file_info_selected.Name;
        // Drops only the extension, so "a.b.lab" becomes "a.b".
        n = Path.GetFileNameWithoutExtension(n);
        _if_name_file.text = n;
    }



    void DeleteFile(int n_line)
    {
        FileInfo file_to_delete = _info_save_files[n_line];

        if (!File.Exists(file_to_delete.FullName))
        {
            Debug.Log("no " + file_to_delete.FullName + " file exists");
            return;
        }
        // Deletion goes through _file_info_selected: the file is stored here and removed only when
        // ResponsePopUpCancel gets YES. In the message, ### is replaced with the file name.
        this._file_info_selected = file_to_delete;

        SystemPopup.OpenQuestionPopUp("$091$Salve il file", Localization.getTranslation("$092$Sei sicuro di voler cancellare il file ", '$').Replace("###", file_to_delete.Name), this.ResponsePopUpCancel);
    }

    public void ResponsePopUpCancel(RESPONSE_POPUP rp)
    {
        if(rp == RESPONSE_POPUP.YES)
        {
            if (this._file_info_selected != null)
            {
                File.Delete(_file_info_selected.FullName);
                _file_info_selected = null;
                // After deleting, the folder is rescanned so the rows and indexes match the disk
                // again.
                this.CheckAllSaveFile();
            }
        }
    }

    public void CallLoadGame()
    {
        string path = Application.persistentDataPath + "/build_section/";
        string nf = _if_name_file.text;
        // An empty name does nothing.
        if (nf == null || nf.Length <= 0) return;
        string file_path = path + nf + ".lab";

        // SaveFile stores GUI_Crea.ROBOT as the only extra datum. Here element 0 is read back as
        // the robot id, and a different id switches the robot before closing.
        SchemeSerializer.DeserializePrjFromDisk(file_path, true);
        object[] extra_data = SchemeSerializer.ExtraData();
        string robot_id = (string)extra_data[0];

        if (robot_id != GUI_Crea.ROBOT)
        {
            GUI_Crea.SetNew_ROBOT(robot_id);
        }
        this.SimpleClose();
    }

    public void CallSaveGame()
    {
        string path = Application.persistentDataPath + "/build_section/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string nf = _if_name_file.text;
        if (nf == null || nf.Length <= 0) return;
        nf = nf + ".lab";

        // The check uses the list from the last rescan and ignores case, so "Test.lab" matches
        // "test.lab".
        if(IsOverwriteFile(nf))
        {
            SystemPopup.OpenQuestionPopUp("$091$Salve il file", Localization.getTranslation("$096$Esiste già il file ###. \n sei sicuro di volerlo sovrascrivere?", '$').Replace("###",nf), ResponsePopUpSave);
        }
        else
        {
            this.SaveFile();
        }
    }

    public void ResponsePopUpSave(RESPONSE_POPUP rp)
    {
        if (rp == RESPONSE_POPUP.YES)
        {
           this.SaveFile();
        }
    }

    bool IsOverwriteFile(string name_file)
    {
        foreach(FileInfo f_i in _info_save_files)
        {
            if(f_i.Name.ToLower() == name_file.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    void SaveFile()
    {
        string name_f = _if_name_file.text;
        // The path is rebuilt from the field text, adding .lab once.
        string p = Application.persistentDataPath + "/build_section/" + name_f + ".lab";
        SchemeSerializer.SerializePrjOnDisk(p, new object[] { GUI_Crea.ROBOT });

        SystemPopup.OpenSimplePopUp("$091$Salva il file", Localization.getTranslation("$095$Il file .lab \n è stato salvato con successo.", '$').Replace("###",name_f + ".lab"), ResponsePopUpWriteFile);
    }

    public void ResponsePopUpWriteFile(RESPONSE_POPUP rp)
    {
        // Closing the success message rescans, so the new file appears in the list.
        this.CheckAllSaveFile();
    }

    public void SimpleClose()
    {   
        if(_anim_popup == null)
        {
            _anim_popup = transform.GetComponent<Animator>();
            if (_anim_popup == null)
            {
                Debug.Log("Manca animator in Popup");
            }
        }
        _anim_popup.SetTrigger("close");
    }

    /// <summary>
    /// Closing only deactivates the popup, so it can be reopened with its rows rebuilt.
    /// </summary>
    public override void ClosedPopUp()
    {
        gameObject.SetActive(false);
    }
}
