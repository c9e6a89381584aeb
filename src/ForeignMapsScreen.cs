/*
 * Builds the icon layout for imported stages. Each stage whose id is in the saved foreign-maps
 * data gets an icon on the map canvas at its saved local position; the rest go to the side panel.
 * SavePositions writes the ids and positions of icons in mappedIcons back through SaveSystem.
 * ImportStage copies a chosen folder into imported storage and renames it if the stage name is
 * taken. UpdateMaps tears down and rebuilds everything.
 */
using System.Collections.Generic;
using UnityEngine;

//This class manages the all the imported stages and their respective icons
public class ForeignMapsScreen : MonoBehaviour
{
    public GameObject mapIcon;
    public Transform mapGrid;
    public stageType type;

    /// <summary>
    /// Initialise appends to this list without clearing it. UpdateMaps clears it first, so a second
    /// bare Initialise would duplicate entries.
    /// </summary>
    public List<StageData> stages = new List<StageData>();

    public bool sidebarOpen;

    public List<SidebarMapIcon> mappedIcons = new List<SidebarMapIcon>();

    public List<SidebarMapIcon> allIcons = new List<SidebarMapIcon>();

    public Animator sidebar;

    public Transform mapParent;

    public Transform sidebarParent;

    public RectTransform sidePanel;

    public Transform canvas;

    public static ForeignMapsScreen Instance;
    public void Awake() {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Initialise();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Prefer to update positions on exit rather than every update tick or on every detachment from sidebar etc. Do not update sidebar icons on map bc sidebar decides to do stuff itself
    public void Initialise(bool checkForConflicts = false) {

        StageData[] stagesFound = MasterManager.Instance.GetStages(type, checkForConflicts);

        for (int i = 0; i < stagesFound.Length; i++)
        {
            stages.Add(stagesFound[i]);
        }

        ForeignMapsData data = SaveSystem.LoadForeignMaps();

        string[] mapIds = new string[0];

        // With no save file, mapIds stays empty and every icon goes to the side panel.
        if (data != null)
        {
            mapIds = data.mapIds;
        }

        for (int i = 0; i < stagesFound.Length; i++)
        {
            bool found = false;

            Vector2 pos = Vector2.zero;

            // The scan does not stop at the first match, so if an id appears twice the later
            // position wins. The X and Y arrays are indexed in parallel with mapIds.
            for (int j = 0; j < mapIds.Length; j++)
            {
                if (stagesFound[i].stageId == mapIds[j])
                {
                    found = true;
                    Vector2 values = new Vector2(data.positionsX[j], data.positionsY[j]);
                    pos = values;
                }
            }

            if (found)
            {
                SidebarMapIcon mapIconInstance = Instantiate(mapIcon, mapParent).GetComponent<SidebarMapIcon>();
                mapIconInstance.mapFolderId = stagesFound[i].stageId;
                mapIconInstance.Initialise();

                // Initialise itself never adds to mappedIcons.
                mapIconInstance.OnMap();

                mapIconInstance.GetComponent<RectTransform>().localPosition = pos;
                allIcons.Add(mapIconInstance);
            }
            else
            {
                SidebarMapIcon mapIconInstance = Instantiate(mapIcon, sidePanel).GetComponent<SidebarMapIcon>();
                mapIconInstance.mapFolderId = stagesFound[i].stageId;
                mapIconInstance.Initialise();

                allIcons.Add(mapIconInstance);
            }
        }
    }

    //Used when resetting after failed import
    public void UpdateMaps(bool checkForConflicts = false)
    {
        // Destroy takes effect at the end of the frame, but the lists are cleared right away, so
        // nothing below sees the old icons.
        for (int i = 0; i < allIcons.Count; i++)
        {
            Destroy(allIcons[i].gameObject);
        }
        allIcons.Clear();
        mappedIcons.Clear();
        stages.Clear();
        Initialise(checkForConflicts);
    }

    public void SidebarButton()
    {
        if (sidebarOpen)
        {
            sidebar.SetTrigger("Close");
        }
        else
        {
            sidebar.SetTrigger("Open");
        }
        sidebarOpen = !sidebarOpen;
    }

    public StageData GetStage(string stageId)
    {

        // A linear search that returns the first matching id. A missing id logs an error and
        // returns null.
        for (int i = 0; i < stages.Count; i++)
        {

            if (stages[i].stageId == stageId)
            {
                return stages[i];
            }
        }

        Debug.LogError("AAAAAAAAA");
        return null;
    }

    //Update and save iconc coordinates
    public void SavePositions()
    {
        Debug.Log("SAVE POSITIONS");
        // Three parallel arrays of equal length; positions are local to each icon's parent.
        float[] itemsPositionX = new float[mappedIcons.Count];
        float[] itemsPositionY = new float[mappedIcons.Count];
        string[] mapId = new string[mappedIcons.Count];
        for (int i = 0; i < mappedIcons.Count; i++)
        {
            itemsPositionX[i] = mappedIcons[i].GetComponent<RectTransform>().localPosition.x;
            itemsPositionY[i] = mappedIcons[i].GetComponent<RectTransform>().localPosition.y;
            mapId[i] = mappedIcons[i].mapFolderId;
        }
        SaveSystem.SaveForeignMaps(itemsPositionX, itemsPositionY, mapId);
    }

    //Import procedure after selecting map from folder
    public void ImportStage()
    {
        AnotherFileBrowser.Windows.BrowserProperties bp = new AnotherFileBrowser.Windows.BrowserProperties();
        bp.filter = ".muros files (*.muros)|*.muros|All Files (*.*)|*.*";
        bp.filterIndex = 0;

        new AnotherFileBrowser.Windows.FileBrowser().OpenFolderBrowser(bp, path =>
        {
            // The folder name without its extension becomes the stage name, so "Castle.muros"
            // becomes "Castle".
            string filename = System.IO.Path.GetFileNameWithoutExtension(path);
            Debug.Log("dirName=" + filename);
            string oldPath = path;
            string newPath = SaveSystem.ImportedStagePath(filename);
            Debug.Log(path);
            string newName = null;
            // The check compares against stage names, not ids, in the current stages list.
            if (NameIsTaken(filename))
            {
                newName = GenerateUntakenName(filename);
                newPath = SaveSystem.ImportedStagePath(newName);
            }

            if (!System.IO.Directory.Exists(newPath))
            {
                System.IO.Directory.CreateDirectory(newPath);
            }
            if (System.IO.Directory.Exists(oldPath))
            {
                // GetFiles is not recursive, so only top-level files are copied, and existing
                // files with the same names are overwritten.
                foreach (string stageFileName in System.IO.Directory.GetFiles(oldPath))
                {
                    string copyFromFileName = System.IO.Path.GetFileName(stageFileName);
                    string copyToPath = System.IO.Path.Combine(newPath, copyFromFileName);
                    System.IO.File.Copy(stageFileName, copyToPath, true);
                }

                // Only a renamed import is reloaded from its copied JSON and saved again, under
                // the new name.
                if (newName != null) {
                    Debug.Log(filename);
                    StageData ssd = SaveSystem.LoadStageJSON(null, newName, stageType.imported, filename);

                    Debug.Log(ssd.stageId);

                    Debug.Log(SaveSystem.SaveStageJSON(ssd.stageId, newName, ssd.levelNames, ssd.levelIds, ssd.highscore, stageType.imported, ssd.skinId, true, newName).stageName);

                }
            }
        });

        // Runs after OpenFolderBrowser returns, with conflict checking enabled.
        UpdateMaps(true);
    }

    //Recursively find name, inneficient with many conflicts
    public string GenerateUntakenName(string takenName)
    {
        if (NameIsTaken(takenName))
        {
            Debug.Log("THIS NAME IS TAKEN: " + takenName);
            // Recurses until MapConflictName produces a name that NameIsTaken rejects. Ending
            // depends on MapConflictName eventually giving an unused name.
            return GenerateUntakenName(MasterManager.Instance.MapConflictName(takenName));
           
        } else
        {
            Debug.Log("THIS NAME AINT TAKEN: " + takenName);
            return takenName;
        }
    }

    //Is somebody already importing with this name?
    public bool NameIsTaken(string dirName) {
        for (int i = 0; i < stages.Count; i++)
        {
            if (stages[i].stageName == dirName)
            {
                return true;
            }
        }
        return false;
    }

    //Formats foreign maps icons in a square grid when clicking reset button
    public void ResetFormat()
    {
        // Cells are spaced 3.5 times the icon prefab's width in both axes.
        float stepX = mapIcon.GetComponent<RectTransform>().sizeDelta.x * 3.5f;
        
        int stepsY = Mathf.CeilToInt(mappedIcons.Count / 10f);
        int stepsX = 10;
        // The offset centres the block: with 23 icons 40 wide, the step is 140, there are 3 rows
        // and the offset is (-700, -210). Icon 0 lands at (-700, -210) and icon 22, at column 2
        // and row 2, at (-420, 70).
        Vector2 offset = new Vector2(-stepX * stepsX / 2, -stepX * stepsY / 2);
        int row = 0;
        int col = 0;
        for (int i = 0; i < mappedIcons.Count; i++)
        {
            mappedIcons[i].GetComponent<RectTransform>().localPosition = new Vector2(col * stepX, row * stepX) + offset;
            col++;
            // Wraps to a new row after every 10 icons; rows advance in positive y.
            if(col == stepsX)
            {
                col = 0;
                row++;
            }
        }
    }
}
