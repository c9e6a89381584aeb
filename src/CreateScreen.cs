/*
 * Lists player-created stages as editable rows and creates new stages from a name field.
 * UpdateStages clears the previous rows, scans the stage folders through GetStages and builds one
 * row per stage. Creating a stage makes its folder, saves it, opens it and refreshes the rows.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using TMPro;


public class CreateScreen : MonoBehaviour
{
    public List<GameObject> stageObjs = new List<GameObject>();
    public TMP_InputField stageNameInput;
    public StageData[] stages;
    public GameObject stageUIRow;
    public Transform stageUIRowParent;

   
    void Start()
    {
        UpdateStages();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateStages()
    {
        // Previous rows are destroyed so each refresh starts from an empty list.
        if (stageObjs.Count > 0)
        {
            for (int i = 0; i < stageObjs.Count; i++)
            {
                Destroy(stageObjs[i]);
            }
            stageObjs.Clear();
        }
        stages = GetStages(stageType.created);
        if (stages != null)
        {
            for (int i = 0; i < stages.Length; i++)
            {
                GameObject stageRowObj = Instantiate(stageUIRow, stageUIRowParent);
                stageObjs.Add(stageRowObj);
                StageUiRowButton row = stageRowObj.GetComponent<StageUiRowButton>();
                row.stage = stages[i];
                row.isEdit = true;
                row.Initialise();
            }
        }
    }




    /// <summary>
    /// Picks the folder for the stage type under persistentDataPath; here built-in stages come from
    /// a DefaultStages folder.
    /// </summary>
    public StageData[] GetStages(stageType type)
    {
        string path = "";
        switch (type)
        {
            case stageType.builtIn:
                path = Application.persistentDataPath + "/DefaultStages";
                break;
            case stageType.created:
                path = Application.persistentDataPath + "/YourStages";
                break;
            case stageType.imported:
                path = Application.persistentDataPath + "/ImportedStages";
                break;
            // An unmatched type leaves the path empty, which DirectoryInfo rejects with an
            // exception.
            default:
                break;
        }

        List<StageData> stages = new List<StageData>();

        DirectoryInfo topDir = new DirectoryInfo(path);
        // Each subfolder holding at least one .muros file counts as a stage and is loaded by
        // folder name with a null id. A missing top folder makes GetDirectories throw.
        foreach (var folder in topDir.GetDirectories())
        {
            bool isAStage = false;
            DirectoryInfo dir = new DirectoryInfo(path + "/" + folder.Name);
            var files = folder.GetFiles();
            foreach (var file in files)
            {
                if (file.Extension == ".muros")
                {
                    isAStage = true;
                }
            }
            if (isAStage)
            {
                stages.Add(SaveSystem.LoadStageJSON(null, folder.Name, type, null));
            }
        }

        return stages.ToArray();
    }

    /// <summary>
    /// Creates the folder, saves a stage with a fresh six-character id, opens it in the creation
    /// screen, then rebuilds the rows.
    /// </summary>
    public void CreateNewStage(string stageName)
    {
        Directory.CreateDirectory(SaveSystem.YourStagePath(stageName));

        string stageId = MasterManager.GenerateID(6);
        SaveSystem.SaveStageJSON(stageId, stageName, null, null, -1, stageType.created, 30, false, null);

        MMM.Instance.OpenStageCreateScreen(SaveSystem.LoadStageJSON(stageId, stageName, stageType.created, null), false);

        UpdateStages();
    }

    public void NewStageButton()
    {
        stageNameInput.gameObject.SetActive(true);
        stageNameInput.ActivateInputField();
    }

    public void OnStageNameSubmit()
    {
        // Only non-empty names are accepted, and the field hides before the stage is created.
        if(stageNameInput.text != "")
        {
            stageNameInput.gameObject.SetActive(false);
            CreateNewStage(stageNameInput.text);
        }
    }
}
