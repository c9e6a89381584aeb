/*
 * Lists stages of menuStageType as play-only rows and imports stage folders chosen in a file
 * browser. UpdateStages replaces earlier rows with one StageUiRowButton per stage found by
 * GetStages, which treats any subfolder containing a .muros file as a stage.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class CustomStageScreen : MonoBehaviour
{
    public List<GameObject> stageObjs = new List<GameObject>();

    public StageData[] stages;
    public GameObject stageUIRow;
    public Transform stageUIRowParent;
    public stageType menuStageType;

    private void Start()
    {
        UpdateStages();
    }

    public void UpdateStages()
    {
        if(stageObjs.Count > 0)
        {
            for (int i = 0; i < stageObjs.Count; i ++)
            {
                Destroy(stageObjs[i]);
            }
            stageObjs.Clear();
        }
        stages = GetStages(menuStageType);
        if(stages != null)
        {
            for (int i = 0; i < stages.Length; i++)
            {
                GameObject stageRowObj = Instantiate(stageUIRow, stageUIRowParent);
                stageObjs.Add(stageRowObj);
                StageUiRowButton row = stageRowObj.GetComponent<StageUiRowButton>();
                row.stage = stages[i];
                // Rows here are not editable, unlike CreateScreen's rows.
                row.isEdit = false;
                row.Initialise();
            }
        }
    }


    /// <summary>
    /// Built-in stages are read from streamingAssetsPath here, while created and imported stages
    /// come from persistentDataPath.
    /// </summary>
    public StageData[] GetStages(stageType type)
    {
        string path = "";
        switch (type)
        {
            case stageType.builtIn:
                path = Application.streamingAssetsPath + "/Stages";
                break;
            case stageType.created:
                path = Application.persistentDataPath + "/YourStages";
                break;
            case stageType.imported:
                path = Application.persistentDataPath + "/ImportedStages";
                break;
            default:
                break;
        }

        List<StageData> stages = new List<StageData>();

        DirectoryInfo topDir = new DirectoryInfo(path);
        // A folder with several .muros files still counts once, folders without one are skipped,
        // and a missing top folder makes GetDirectories throw.
        foreach(var folder in topDir.GetDirectories())
        {
            bool isAStage = false;
            DirectoryInfo dir = new DirectoryInfo(path + "/" + folder.Name);
            var files = folder.GetFiles();
            foreach (var file in files)
            {
                if(file.Extension == ".muros")
                {
                    isAStage = true;
                }
            }
            if(isAStage)
            {
                stages.Add(SaveSystem.LoadStageJSON(null, folder.Name, type, null));
            }
        }
       
        return stages.ToArray();
    }

    public void ImportStage()
    {
        var bp = new AnotherFileBrowser.Windows.BrowserProperties();
        bp.filter = ".muros files (*.muros)|*.muros|All Files (*.*)|*.*";
        bp.filterIndex = 0;

        // The callback receives the chosen folder path. Its last segment, minus anything after the
        // final dot, names the import folder, so Stages/My.Map imports as My.
        new AnotherFileBrowser.Windows.FileBrowser().OpenFolderBrowser(bp, path =>
        {
            string dirName = Path.GetFileNameWithoutExtension(path);
            Debug.Log("dirName=" + dirName);

            string sourcePath = path;
            string destPath = SaveSystem.ImportedStagePath(dirName);
            Debug.Log(path);
            // Creates the destination when it is absent, then copies only the folder's top-level
            // files, overwriting any with the same name.
            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);
            if (Directory.Exists(sourcePath))
            {
                foreach (string fileName in Directory.GetFiles(sourcePath))
                {
                    string sourceFileName = Path.GetFileName(fileName);
                    string destFile = Path.Combine(destPath, sourceFileName);
                    File.Copy(fileName, destFile, true);
                }
            }
        });
        // Refreshes the list through the screen held by MMM.
        MMM.Instance.customStageScreen.UpdateStages();



    }
}
